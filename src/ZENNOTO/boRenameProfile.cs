/*
 * Applies the typed name and settings to the selected profile, then saves and starts the game;
 * Start preselects the difficulty toggles from the current difficulty.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
	public class boRenameProfile : boCreateProfile
	{
		new protected void Start()
		{
			base.Start();
			var diff = GameManager.Instance.GetDifficulty();
			if (CasualToggle) CasualToggle.value = (diff == GameManager.GameDifficulty.Casual);
			if (AdvancedToggle) AdvancedToggle.value = (diff == GameManager.GameDifficulty.Hard);
			if (ExpertToggle) ExpertToggle.value = (diff == GameManager.GameDifficulty.Expert);
		}

		protected override void OnClick()
		{
			string name = GetInputName();
			if (name == string.Empty)
			{
				SceneManager.Instance.LoadPanel("PromptEnterName");
				return;
			}

			string selectedProfile = Profile.GetSelectedProfile();
			bool NameChanged = (name != selectedProfile);
			// Keeping the current name skips the existence check, since the selected profile
			// itself would match it.
			if (NameChanged && Profile.IsProfileExist(name))
			{
				SceneManager.Instance.LoadPanel("ProfileExist");
				return;
			}

			if (NameChanged)
				Profile.RenameSelectedProfile(name);

			// The named flag is set on every confirm, whether or not the name changed.
			Profile.SaveGlobalVar<bool>("ProfileNamed", true, false);

			SelectDifficulty();
            SelectAHOByDefault();

			Profile.Save();
			GameManager.Instance.StartGame();
		}
	}
}
