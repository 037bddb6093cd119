/*
 * Forwards its click to the linked ProfileButton's delete handling when assigned.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class ProfileDeleteButton : ButtonBase
	{
		public ProfileButton ButtonProfile = null;

		protected override void OnClick ()
		{
			if (ButtonProfile)
				ButtonProfile.DeleteClick();
		}
	}
}
