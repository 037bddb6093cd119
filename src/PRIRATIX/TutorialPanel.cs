/*
 * Tutorial panel that shows localized text and passes close, skip, next and previous requests to
 * the TutorialsManager singleton. SetText logs an error and stops when textObject or its Localize
 * component is missing.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class TutorialPanel: MonoBehaviour
	{
		public GameObject textObject;
		
		void Start()
		{
		}

		public void SetText(string text)
		{
			if(textObject == null)
			{
				Debug.LogError("TutorialPanel: textObject == null. Select in prefab!");
				return;
			}

			I2.Loc.Localize localize = textObject.GetComponent<I2.Loc.Localize>();
			if(localize == null)
			{
				Debug.LogError("TutorialPanel: textObject must contains <I2.Loc.Localize> component!");
				return;
			}

			// The string is a localization term, not display text. OnLocalize(true) refreshes the
			// label at once.
			localize.SetTerm(text, null);
			localize.OnLocalize(true);
		}

		public void TutorialClose()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialClose();
		}

		public void TutorialSkip()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialSkip();
		}

		public void TutorialNextStage()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialNextStage();
		}

		public void TutorialPrevStage()
		{
			TutorialsManager tm = TutorialsManager.GetInstance();
			tm.TutorialPrevStage();
		}
	}
}
