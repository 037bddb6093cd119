/*
 * Close button that goes through its Panel when one is set, and calls TutorialsManager directly
 * otherwise.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class Tutorial_ButtonClose: ButtonBase
	{
		public TutorialPanel Panel;

		protected override void OnClick()
		{
			if(Panel)
			{
				Panel.TutorialClose();
				return;
			}

			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialClose();
		}
	}
}
