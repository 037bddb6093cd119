/*
 * Drives the main menu. The bonus content button shows as open or closed depending on whether the
 * main game's finishing action has run, and the facts button appears after the "Act 1" action.
 * Both refresh when a profile is selected. During automated tests it advances the run by clicking
 * the bonus or start button, or ends the tests once the bonus chapter is finished or a needed
 * button is missing.
 */
using UnityEngine;
using System.Collections;

namespace ZENNOTO
{
	public class boMainMenu : MonoBehaviour 
	{	
		[Tooltip("Анимации для мейн меню.")]
		public GameObject				Animations;
		
		[Tooltip("Кнопка бонусного контента в открытом состоянии.")]
		public GameObject 				BonusContentOpened;
		
		[Tooltip("Кнопка бонусного контента в закрытом состоянии.")]
		public GameObject 				BonusContentClosed;
		
		[Tooltip("Кнопка фактов.")]
		public GameObject 				FactsButton;
		
		/// <summary>
		/// Static, so the value outlives menu reloads. Animations start hidden only for the first
		/// main menu in the session and are activated by the loading zoom once its video ends.
		/// </summary>
		private static bool				FirstStart = true;
		
		private void Start()
		{
			if(Animations)
			{
				Animations.SetActive(!FirstStart);
			}
			
			FirstStart = false;
			
			UpdateBonusContent();
			PRIRATIX.Profile.OnProfileSelected += HandleOnProfileSelected;

			if(PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.IsTestsStarted)
			{
				// Order matters: a finished bonus ends the tests, a finished main game starts the
				// bonus chapter, and otherwise the main game is started. The "Auto" cheat is set
				// after each click.
				if(IsBonusGameFinished())
				{
					StartCoroutine(DelayedEndTests());
				}
				else if(IsMainGameFinished())
				{
					boStartBonus btnStart = FindObjectOfType<boStartBonus>();
					if(btnStart == null)
					{
						Debug.LogError("boMainMenu:: Button with boStartBonus component not find! Can't start bonus chapter for test!");

						// Если не нашли кнопку старта второго эпизода
						StartCoroutine(DelayedEndTests());
					}
					else
					{
						btnStart.Click();
						PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.SetCheatOn("Auto", true);
					}
				}
				else
				{
					boStartBtn btnStart = FindObjectOfType<boStartBtn>();
					if(btnStart == null)
					{
						Debug.LogError("boMainMenu:: Start button with boStartBtn component not find! Can't start game for test!");

						// Если не нашли кнопку старта игры
						StartCoroutine(DelayedEndTests());
					}
					else
					{
						btnStart.Click();
						PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.SetCheatOn("Auto", true);
					}
				}
			}
		}
			
		private void HandleOnProfileSelected(string profileName)
		{
			UpdateBonusContent();
		}
		
		private void UpdateBonusContent()
		{
			Adv.advAction finish_action = Adv.advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			// A missing action counts as not finished, so the closed bonus button shows.
			bool bFinishMainGame = finish_action && finish_action.GetExecuted();
			
			if(BonusContentOpened)
				BonusContentOpened.SetActive(bFinishMainGame);
			
			if(BonusContentClosed)
				BonusContentClosed.SetActive(!bFinishMainGame);

			Adv.advAction TalkWithReceptionistAction = Adv.advActionsManager.GetInstance().GetAction("Gate_Start", "Act 1");
			if(FactsButton)
				FactsButton.SetActive(TalkWithReceptionistAction && TalkWithReceptionistAction.GetExecuted());
		}

		private IEnumerator DelayedEndTests()
		{
			yield return null;
			yield return null;
			yield return null;
			yield return null;
				
			PRIRATIX.SingletonMB<PRIRATIX.TestsManager>.Instance.EndTests(true);
		}

		bool IsMainGameFinished()
		{
			Adv.advAction finish_action = Adv.advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");
			return finish_action && finish_action.GetExecuted();
		}

		bool IsBonusGameFinished()
		{
			Adv.advAction finish_action = Adv.advActionsManager.GetInstance().GetAction("Admissions_Left_Corridor", "FinishBonusChapter");
			return finish_action && finish_action.GetExecuted();
		}
	}
}
