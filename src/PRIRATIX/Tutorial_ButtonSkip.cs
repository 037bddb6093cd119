/*
 * Button that asks TutorialsManager to skip the current tutorial.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class Tutorial_ButtonSkip: ButtonBase
	{
		protected override void OnClick()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialSkip();
		}
	}
}
