/*
 * Create-profile button base that writes a free default name into the name label a few frames
 * after Start. It also offers protected helpers: reading the entered name in upper case, applying
 * the checked difficulty toggle and marking the hidden-object mode action as executed.
 */
using UnityEngine;
using System.Collections;

namespace ZENNOTO
{
	public class boCreateProfile : PRIRATIX.ButtonBase 
	{
		public GameObject		ProfileNameObject;
	
		public UIToggle 		CasualToggle;
		
		public UIToggle 		AdvancedToggle;
		
		public UIToggle 		ExpertToggle;

		public string 		HOModeSelectActionName = string.Empty;
		public string 		HOModeSelectActionSceneName = string.Empty;
		
		protected void Start()
		{
			base.Start();
			
			StartCoroutine(SetDefaultName());
		}

		private IEnumerator SetDefaultName()
		{
			// Ждем пока инициализируется локализация
			yield return null;
			yield return null;
			yield return null;

			if(ProfileNameObject == null)
			{
				Debug.LogError("ProfileNameObject == null");
			}
			else
			{
				// Формируем имя профайла по умолчанию
				string prefix = "Player";
				int postfix = 0;
				string name = prefix;
				int counter = 100;
				// Tries Player, Player1, Player2 and so on, checking existence in upper case. If
				// every candidate exists, counter runs out after 100 renames and the label gets
				// Player100 even though that profile exists.
				while(PRIRATIX.Profile.IsProfileExist(name.ToUpper()) && counter-- > 0)
				{
					name = prefix + (++postfix).ToString();
				}
				
				// Пишем в UILabel компонент имя игрока
				UILabel label = ProfileNameObject.GetComponent<UILabel>();
				if(label == null)
				{
					Debug.LogError("UILabel component not found in ProfileNameObject!");
				}
				else
				{
					label.text = name;
				}
			}
		}

		protected string GetInputName()
		{
			string input_name = string.Empty;

			if(ProfileNameObject == null)
			{
				Debug.LogError("ProfileNameObject == null!");
			}
			else
			{
				UILabel label = ProfileNameObject.GetComponent<UILabel>();
				
				if(label == null)
				{
					Debug.LogError("UILabel component not found in ProfileNameObject!");	
				}
				else
				{
					// Upper-cased, the same form that SetDefaultName passes to IsProfileExist.
					input_name = label.text.ToUpper();
				}
			}

			return input_name;
		}

		protected void SelectDifficulty()
		{
			// Checked in the order Casual, Advanced, Expert, and the first checked toggle wins.
			// Advanced maps to Hard. If no toggle is checked, the difficulty is left unchanged.
			if(CasualToggle && CasualToggle.value)
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.SetDifficulty(PRIRATIX.GameManager.GameDifficulty.Casual);
			}
			else if(AdvancedToggle && AdvancedToggle.value)
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.SetDifficulty(PRIRATIX.GameManager.GameDifficulty.Hard);
			}
			else if(ExpertToggle && ExpertToggle.value)
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.SetDifficulty(PRIRATIX.GameManager.GameDifficulty.Expert);
			}
		}

		protected void SelectAHOByDefault()
		{
			Adv.advAction hoModeSelectAction = Adv.advActionsManager.GetInstance().GetAction(HOModeSelectActionSceneName, HOModeSelectActionName);
			
			if(hoModeSelectAction == null)
			{
				Debug.LogError("hoModeSelectAction == null");
			}
			else
			{
				hoModeSelectAction.SetExecuted(true);
			}
		}
	}
}
