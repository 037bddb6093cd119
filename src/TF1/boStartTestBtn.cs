/*
 * Starts the automated test run from a button, or, with OnlyShowResults set, only shows the test
 * results. A new run turns on the "Auto" cheat, resets the profile, sets Expert difficulty, calls
 * UnloadAllScenes and then loads the "MainMenu" panel.
 */
namespace TF1
{
	using UnityEngine;

	/// <summary>
	/// bo start test button.
	/// </summary>
	public class boStartTestBtn : PRIRATIX.ButtonBase 
	{
		public bool OnlyShowResults = false;

		/// <summary>
		/// On the click event.
		/// </summary>
		protected override void OnClick() 
		{
			if (OnlyShowResults)
			{
				PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.ShowTestsResults(true);
			}
			else
			{
				PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.StartTests();
				
				PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.SetCheatOn("Auto", true);
				
				PRIRATIX.Profile.Reset();
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.SetDifficulty(PRIRATIX.GameManager.GameDifficulty.Expert);
				
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.UnloadAllScenes(true);
				PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("MainMenu");
			}
		}
	}
}
