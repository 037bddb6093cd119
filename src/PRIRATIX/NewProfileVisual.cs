/*
 * Creates a profile from the name typed into a UILabel. An empty name opens the enter-name panel
 * and an existing name opens the profile-exists panel. A new name is created and selected, and
 * this object's scene can then be unloaded.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class NewProfileVisual : MonoBehaviour
	{
		public GameObject ProfileNameObject;

		public string SceneName_PromptEnterName = string.Empty;
		public string SceneName_ProfileExist = string.Empty;
		public bool CloseAfterCreate = true;
		
		// Use this for initialization
		void Start () 
		{
			
		}
		
		/// <summary>
		/// Logs and returns an empty string when the object or its UILabel is missing, which
		/// CreateClick treats as no name entered.
		/// </summary>
		private string GetInputName()
		{
			string profile = string.Empty;
			if (ProfileNameObject == null)
				Debug.LogError("ProfileNameObject == null!");
			else
			{
				UILabel inputObject = ProfileNameObject.GetComponent<UILabel>();
				if (inputObject == null)
					Debug.LogError("UILabel component not found in ProfileNameObject!");
				else
					profile = inputObject.text;
			}

			return profile;
		}

		public void CreateClick()
		{
			string profile = GetInputName();
			if (profile == string.Empty)
			{
				// An empty panel name means this case is silently ignored.
				if (SceneName_PromptEnterName != string.Empty)
					SceneManager.Instance.LoadPanel(SceneName_PromptEnterName);
			}
			else
			{
				if (Profile.IsProfileExist(profile))
				{
					if (SceneName_ProfileExist != string.Empty)
						SceneManager.Instance.LoadPanel(SceneName_ProfileExist);
				}
				else
				{
					if (Profile.CreateProfile(profile))
					{
						// Selecting also rewrites the common file, which is how the new profile
						// list reaches disk.
						Profile.SelectProfile(profile);
						if (CloseAfterCreate)
							SceneManager.Instance.UnloadScene(SceneManager.GetSceneName(transform), false);
					}
				}
			}
		}
	}
}
