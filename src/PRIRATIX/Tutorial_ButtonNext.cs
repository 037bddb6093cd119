/*
 * Button that moves the TutorialsManager tutorial to its next stage.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class Tutorial_ButtonNext: ButtonBase
	{
		protected override void OnClick()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialNextStage();
		}
	}
}
