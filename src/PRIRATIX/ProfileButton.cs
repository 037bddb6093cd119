/*
 * Shows one profile name on a button, colored as selected or not, and keeps the color current by
 * listening to profile selection while enabled. A click selects its profile. The delete action
 * deletes at once, or, when a prompt panel is named, stores the name in Profile.ProfileToDelete
 * and opens that panel for confirmation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX
{
	public class ProfileButton : ButtonBase
	{
		public GameObject DeleteButton;
		
		protected string profile = string.Empty;
		
		public Color NormalColor = Color.gray;
		public Color SelectedColor = Color.red;

		public string PromtDelete_SceneName = string.Empty;
		
		void OnEnable()
		{
			Profile.OnProfileSelected += OnProfileSelected;
            base.OnEnable();
		}
		
		void OnDisable()
		{
			Profile.OnProfileSelected -= OnProfileSelected;
            base.OnDisable();
		}
		
		/// <summary>
		/// Every enabled button compares the newly selected name with its own, so one event
		/// recolors them all.
		/// </summary>
		void OnProfileSelected (string profileName)
		{
			bool selected = (profileName == profile);
			UILabel label = GetComponentInChildren<UILabel>();
			if (label)
				label.color = (selected ? SelectedColor : NormalColor);
		}

		public void Setup (string _profile, bool _selected)
		{
			profile = _profile;
			UILabel label = GetComponentInChildren<UILabel>() ;
			if (label)
			{
				label.text = profile;
				label.color = (_selected ? SelectedColor : NormalColor);
			}

			List<string> profiles = new List<string>();
			Profile.GetProfiles(profiles);
			
			// The delete button is hidden on an unused button and when only one profile is left,
			// since DeleteProfile refuses to delete the last one.
			if (DeleteButton)
				DeleteButton.SetActive(profile != string.Empty && profiles.Count > 1);
		}
		
		protected override void OnClick ()
		{
			Profile.SelectProfile(profile);
		}
		
		public void DeleteClick()
		{
			if (string.IsNullOrEmpty(PromtDelete_SceneName))
				Profile.DeleteProfile(profile);
			else
			{
				Profile.ProfileToDelete = profile;
				SceneManager.Instance.LoadPanel(PromtDelete_SceneName);
			}
		}
	}
}
