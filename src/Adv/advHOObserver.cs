/*
 * Drives a sequence of hidden-object stages in one scene. Each stage pairs a game controller with
 * the action that completes it, and the index of the current stage is saved in the player profile.
 * On Start every stage controller is hidden; the saved stage's controller is then shown and
 * watched, and its game starts if its action can execute. When that controller reports Finished,
 * or Skip is called, a coroutine locks gameplay, shows the adventure menu, runs the stage action
 * and an optional effect, then unlocks gameplay and runs the finish action for single-level or
 * full play. Executing any stage's action advances the saved stage, and the F-key cheat component
 * passes cheat use on to the current controller.
 */
using UnityEngine;
using System.Collections;

namespace Adv
{
	[RequireComponent(typeof(advHOCheatController))]
	public class advHOObserver : MonoBehaviour 
	{
		/// <summary>
		/// The stage Start loads when playing a single level; it overrides the saved stage.
		/// </summary>
		[System.NonSerialized]
		public static int StageInSingleMode = 0;

		[System.Serializable]
		public class advHOStage
		{
			public Adv.advHOControllerBase controller;
			public advActionMB HOAction;
		}
		public System.Collections.Generic.List<advHOStage> stages = new System.Collections.Generic.List<advHOStage>();

		[Tooltip("Имя сцены (локации) для профиля (для сохранения переменных)")]
		public string ProfileSceneName = string.Empty;

		public string CheatName = "debug";

		protected advHOControllerBase game = null;
		protected advActionMB HOAction = null;

		[Tooltip("Экшен, который выполняется после завершения ХО.")]
		public advActionMB HOFinishAction;
		[Tooltip("Экшен, который выполняется после завершения ХО при игре в одиночный уровень (не прохождение всей игры).")]
		public advActionMB HOFinishAction_SingleLevel;
		[Tooltip("Эффект, который проигрывается при завершении ХО.")]
		public PRIRATIX.gzEffect HOFinishEffect = null;

		/// <summary>
		/// Set by Skip, so a second skip does nothing and IsSkipAvailable turns false.
		/// </summary>
		private bool bSkipped = false;

		/// <summary>
		/// True while the finish coroutine holds the gameplay lock, so OnDestroy can release it.
		/// </summary>
		private bool bFinishCoroutine = false;

		private string _SceneName = null;
		protected string SceneName
		{ 
			get { if (_SceneName == null){_SceneName = PRIRATIX.SceneManager.GetSceneName(transform);} return _SceneName; }
		}			

		public int CurrentStage
		{
			get
			{
				// Falls back to the transform's scene name when no profile scene name is set; a
				// stage that was never saved reads as 0.
				string scene = (ProfileSceneName != string.Empty ? ProfileSceneName : SceneName);
				if(PRIRATIX.Profile.IsLocalVarExist("_HO_Stage_", scene))
				{
					return PRIRATIX.Profile.LoadLocalVar<int>("_HO_Stage_", scene);
				}
				return 0;
			}
			set
			{
				string scene = (ProfileSceneName != string.Empty ? ProfileSceneName : SceneName);
				PRIRATIX.Profile.SaveLocalVar<int>("_HO_Stage_", value, scene);
			}
		}

		void OnEnable()
		{
			PRIRATIX.CheatsManager.OnCheat += OnCheat;

			advHOCheatController cheat = GetComponent<advHOCheatController>();
			if(cheat != null)
			{
				cheat.OnCheatUse += OnCheatUse;
			}

			advActionsManager.OnActionExecute += OnActionExecute;
		}

		void OnDisable()
		{
			PRIRATIX.CheatsManager.OnCheat -= OnCheat;

			advHOCheatController cheat = GetComponent<advHOCheatController>();
			if(cheat != null)
			{
				cheat.OnCheatUse -= OnCheatUse;
			}

			advActionsManager.OnActionExecute -= OnActionExecute;
		}

		private void OnCheat(string name, bool bOn)
		{
			// The incoming name is compared with the lowercase form of CheatName, and the result
			// switches the F-key cheat on or off.
			if(name == CheatName.ToLower())
			{
				advHOCheatController cheat = GetComponent<advHOCheatController>();
				if(cheat != null)
				{
					cheat.enabled = bOn;
				}
			}
		}

		private void OnCheatUse()
		{
			if(game)
			{
				game.CheatUse();
			}
		}

		private void OnActionExecute(advAction action)
		{
			// Example: executing stage 0's action saves stage 1, so the next Start shows
			// stages[1]; after the last stage the saved index equals stages.Count.
			for (int i = 0; i < stages.Count; i++)
			{
				if(stages[i].HOAction != null && stages[i].HOAction.Action == action)
				{
					CurrentStage = i + 1;
					break;
				}
			}
		}

		void Start()
		{
			if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
			{
				CurrentStage = StageInSingleMode;
			}

			// Every controller starts hidden, so only the current stage's controller ends up
			// active.
			for (int i = 0; i < stages.Count; i++)
			{
				if (stages[i].controller != null)
				{
					stages[i].controller.gameObject.SetActive (false);
				}
			}

			// An out-of-range stage, such as stages.Count after the last stage, leaves game null,
			// and the error below is logged.
			if(CurrentStage >= 0 && CurrentStage < stages.Count)
			{
				game = stages[CurrentStage].controller;
				HOAction = stages[CurrentStage].HOAction;
			}

			if(game == null)
			{
				Debug.LogError("advHOObserver:: game == null");
			}
			else
			{
				game.gameObject.SetActive(true);

				game.OnGameStateChanged += OnGameStateChangedHandler;
			}

			if(HOAction == null)
			{
				Debug.LogError("HOAction == null");
			}
			else
			{
				if(HOAction != null && HOAction.CanExecute())
					StartHO();
			}

			advHOCheatController cheat = GetComponent<advHOCheatController>();
			if(cheat != null)
			{
				// Cheat input follows the cheat state at startup; OnCheat keeps it in step after
				// that.
				cheat.enabled = PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn(CheatName);
			}
		}

		void OnDestroy()
		{
			if(game != null)
			{
				game.OnGameStateChanged -= OnGameStateChangedHandler;
			}

			// If the object is destroyed partway through the finish coroutine, the gameplay lock
			// would otherwise stay on.
			if (bFinishCoroutine)
			{
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = false;
			}
		}

		private void StartHO()
		{
			if(game)
			{
				game.StartHO();
			}
		}

		private void OnGameStateChangedHandler(advHOControllerBase controller)
		{
			CheckGameStates();
		}

		private void CheckGameStates()
		{
			if(game)
			{
				if(game.State == HOState.Finished)
					OnHOFinish();
			}
		}

		private void OnHOFinish()
		{
			StartCoroutine(HOFinishCoroutine());
		}

		private IEnumerator HOFinishCoroutine()
		{
			// Achievements are granted before any waiting starts.
			if(game != null)
				game.HOFinish();

			// Timeline: one frame, then 0.5 s, the menu is shown, 1 s, the stage action runs, the
			// optional effect plays until it ends, then 3 s when the action hands over an item
			// with a panel or 1 s otherwise, and gameplay unlocks.
			PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = true;
			bFinishCoroutine = true;
			yield return 0;

			yield return new WaitForSeconds(0.5f);
			PRIRATIX.SingletonMB<advGameplayMenuManager>.Instance.ShowGameplayMenu("AdventureMenu", null);
			yield return new WaitForSeconds(1.0f);

			if (HOAction)
			{
				HOAction.Execute();
			}

			if(HOFinishEffect != null)
			{
				PRIRATIX.gzEffect eff = PRIRATIX.gzEffect.InstantiateEffect(HOFinishEffect, transform.parent, false, true);
				yield return eff.WaitForAnimation();
			}

			if (HOAction && HOAction.Action && HOAction.Action.RecieveItem && HOAction.bReceiveItemWithPanel)
			{
				yield return new WaitForSeconds(3.0f);
			}
			else
			{
				yield return new WaitForSeconds(1.0f);
			}

			bFinishCoroutine = false;
			PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = false;

			MoveOnFinish();
		}

		void MoveOnFinish()
		{
			if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
			{
				if (HOFinishAction_SingleLevel)
				{
					HOFinishAction_SingleLevel.Execute();
				}

				// Single-level play ends with this stage, so later finishes use the normal finish
				// action.
				PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode = false;
			}
			else
			{
				if (HOFinishAction)
				{
					HOFinishAction.Execute();
				}
			}
		}

		public bool IsSkipAvailable()
		{
			bool bAvailable = false;

			// Skipping is offered once, while the stage action exists and has not run. If the
			// action itself cannot run yet, the answer depends on whether its dependencies can.
			if (bSkipped == false && HOAction != null && HOAction.Action != null && HOAction.Action.GetExecuted() == false)
			{
				if (HOAction.Action.CanExecute())
				{
					bAvailable = true;
				}
				else
				{
					bAvailable = HOAction.DependencyCanExecute();
				}
			}

			return bAvailable;
		}

		public void Skip()
		{
			if(bSkipped)
				return;

			if(HOAction == null)
			{
				Debug.LogError("HOAction == null");
			}
			else
			{
				// Runs the action's dependencies, then the normal finish sequence.
				HOAction.DependencyExecute();
			}

			OnHOFinish();

			bSkipped = true;
		}
	}
}
