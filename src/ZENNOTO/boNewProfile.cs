/*
 * Creates a profile from the typed name: an empty or existing name opens a prompt panel instead,
 * and on successful creation the profile is selected, flagged as named, given its difficulty and
 * defaults, saved and the game started. A failed creation does nothing.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
	public class boNewProfile : boCreateProfile
	{
		protected override void OnClick()
		{
			string name = GetInputName();
			if (name == string.Empty)
			{
				SceneManager.Instance.LoadPanel("PromptEnterName");
				return;
			}
			if (Profile.IsProfileExist(name))
			{
				SceneManager.Instance.LoadPanel("ProfileExist");
				return;
			}			

			if (Profile.CreateProfile(name))
			{
				Profile.SelectProfile(name);
				Profile.SaveGlobalVar<bool>("ProfileNamed", true, false);

				SelectDifficulty();
				UnityAnalytics.SendNewDiff(GameManager.Instance.GetDifficulty());

                SelectAHOByDefault();

				Profile.SaveGlobalVar<bool>("boFirstLaunch_MainMenu", false, false);

				Profile.Save();
				GameManager.Instance.StartGame();

			}
		}
	}
}
