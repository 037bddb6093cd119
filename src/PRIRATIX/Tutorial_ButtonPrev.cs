/*
 * Button that moves the TutorialsManager tutorial back one stage.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class Tutorial_ButtonPrev: ButtonBase
	{
		protected override void OnClick()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialPrevStage();
		}
	}
}
