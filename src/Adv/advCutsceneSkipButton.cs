/*
 * Skips the cutscene when clicked, using the interface's cutscene if set and otherwise the first
 * advCutscene found in the scene.
 */
using UnityEngine;

namespace Adv
{
	public class advCutsceneSkipButton : PRIRATIX.ButtonBase 
	{
		public advCutsceneInterface CutSceneInterface;

		protected override void OnClick()
		{
			advCutscene CutScene = null;
			if (CutSceneInterface != null)
			{
				CutScene = CutSceneInterface.Cutscene;
			}
			if (CutScene == null)
			{
				CutScene = FindObjectOfType<advCutscene>();
			}
			if (CutScene != null)
			{
				CutScene.CutsceneSkip();
			}
		}
	}
}
