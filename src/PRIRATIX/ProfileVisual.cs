/*
 * Fills a fixed set of profile buttons from the stored profile list, refreshing whenever a profile
 * is created, deleted or selected.
 */
using UnityEngine;
using System.Collections.Generic;


namespace PRIRATIX
{
	public class ProfileVisual : MonoBehaviour
	{
		public ProfileButton[] ProfileButtons;
		public GameObject AddProfileButton;

		void OnEnable()
		{
			Profile.OnProfileCreated += OnProfileAdded;
			Profile.OnProfileDeleted += OnProfileDeleted;
			Profile.OnProfileSelected += OnProfileSelected;
		}
		
		void OnDisable()
		{
			Profile.OnProfileCreated -= OnProfileAdded;
			Profile.OnProfileDeleted -= OnProfileDeleted;
			Profile.OnProfileSelected -= OnProfileSelected;
		}
		
		void OnProfileAdded (string profileName)
		{
			UpdatePanel();
		}
		
		void OnProfileDeleted (string profileName)
		{
			UpdatePanel();
		}
		
		void OnProfileSelected (string profileName)
		{
			UpdatePanel();
		}

		void Start()
		{
			UpdatePanel();
		}
		
		/// <summary>
		/// Profiles beyond the button count are not shown. Unused buttons are hidden and given an
		/// empty name, which also hides their delete buttons. With three buttons and two profiles,
		/// buttons 0 and 1 show, button 2 hides, and adding stays enabled; with three profiles
		/// adding is disabled.
		/// </summary>
		protected virtual void UpdatePanel()
		{
			List<string> profiles = new List<string>();
			Profile.GetProfiles(profiles);
			string selectedProfile = Profile.GetSelectedProfile();

			int i = 0;
			foreach (string profile in profiles)
			{
				if (i >= ProfileButtons.Length) break;

				ProfileButtons[i].gameObject.SetActive(true);
				ProfileButtons[i].Setup(profile, profile == selectedProfile);
				i ++;
			}
			
			for(int j=i;j<ProfileButtons.Length;j++)
			{
				ProfileButtons[j].gameObject.SetActive(false);
				ProfileButtons[j].Setup(string.Empty, false);
			}

			if (AddProfileButton)
			{
				UIButton btn = AddProfileButton.GetComponent<UIButton>();
				if (btn)
					btn.isEnabled = profiles.Count < ProfileButtons.Length;
			}
		}

		public void DeleteClick()
		{
			Profile.DeleteProfile(Profile.GetSelectedProfile());
		}
	}
}
