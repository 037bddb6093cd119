/*
 * Runs one minigame made of several MinigameController objects, picked by difficulty tier, and
 * ties it to the adventure action system. Awake hides every tier. Start picks one tier from a
 * difficulty saved for this scene or from the GameManager, decides whether to start now, and
 * listens for finished actions so a minigame that could not start yet can start later. Controller
 * state changes and completion of ActionToWin lead to CheckGameStates; Win and then OnWin execute
 * MinigameAction, raise events and run WinCoroutine, which locks gameplay while the controllers
 * and the win effect animate and then runs the move action. Skip reaches OnWin through
 * SkipCoroutine, and bWin and bSkipped keep each path from running twice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Minigames
{
    public class MinigameObserver : MonoBehaviour
    {
        /// <summary>
        /// Controller list of the chosen tier, set in Start; it is the same list object held in
        /// Difficulties, and every later loop walks it.
        /// </summary>
        private List<MinigameController> GamesList;
        /// <summary>
        /// Set once SetMinigamesActive(true) runs, so later finished actions do not start the
        /// minigame a second time.
        /// </summary>
        private bool IsGameStarted;
        /// <summary>
        /// Index into Difficulties; Start overwrites any value set in the inspector.
        /// </summary>
        public int CurrentDifficulty;

        [Tooltip("Экшен, который определяет, может ли стартовать миниигра. Должен быть неважным. Если не указан - будет проверяться MinigameAction.")]
        public Adv.advActionMB MinigameStartAction = null;
        [Tooltip("Экшен, который определяет, можно ли завершить миниигру. Должен быть важным. Выполняется при завершении миниигры.")]
        public Adv.advActionMB MinigameAction = null;
        [Tooltip("Экшен - переход, который выполняется после завершения миниигры.")]
        public Adv.advActionMB WinMoveAction = null;
        [Tooltip("Экшен - переход, который выполняется после завершения миниигры при игре в одиночный уровень (не прохождение всей игры).")]
        public Adv.advActionMB WinMoveAction_SingleLevel = null;
        [Tooltip("Дополнительный экшен в миниигре, который нужно выполнить для завершения миниигры.")]
        public Adv.advActionMB ActionToWin = null;
        [Tooltip("Эффект, который проигрывается при скипе миниигры.")]
        public PRIRATIX.gzEffect SkipEffect = null;
        [Tooltip("Эффект, который проигрывается при завершении миниигры (включая скип).")]
        public PRIRATIX.gzEffect WinEffect = null;
        [Tooltip("Всегда стартовать миниигру (независимо от состояния экшенов для старта) при игре в одиночный уровень.")]
        public bool AlwaysStartInSingleLevel = false;

        /// <summary>
        /// Set by Skip; it blocks a second skip, late starts from finished actions and the delayed
        /// win check from ActionToWin.
        /// </summary>
        private bool bSkipped = false;
        /// <summary>
        /// Set by Win so the completion sequence runs once; it also stops late starts.
        /// </summary>
        private bool bWin = false;

        /// <summary>
        /// Shared signature of the four events, which pass this observer to subscribers.
        /// </summary>
        public delegate void MinigameNotificationHandler(MinigameObserver observer);
        public event MinigameNotificationHandler OnMinigameWin;
        public event MinigameNotificationHandler OnMinigameWinEffect;
        public event MinigameNotificationHandler OnMinigameSkip;
        public event MinigameNotificationHandler OnMinigameStarted;

		private string _SceneName = null;
		/// <summary>
		/// The field stays null until first read; the scene name is then looked up once from this
		/// transform and cached.
		/// </summary>
		protected string SceneName
		{
			get 
			{
				if(_SceneName == null)
				{
					_SceneName = PRIRATIX.SceneManager.GetSceneName(this.transform);
				}

				return _SceneName;
			}
		}


        /// <summary>
        /// Serializable wrapper so the inspector can show a list of controller lists, one entry per
        /// difficulty tier.
        /// </summary>
        [System.Serializable]
        public class DifficultyList
        {
            public List<MinigameController> Controllers = new List<MinigameController>();
        }
        public List<DifficultyList> Difficulties = new List<DifficultyList>();

		[Tooltip("Имя геймплей меню для миниигры (показывается когда миниигра активна).")]
		public string MinigameGameplayMenuName = string.Empty;

        /// <summary>
        /// Switches off the controllers of every tier before Start, so only the tier chosen there
        /// is enabled again. The empty check runs after the loop and only logs.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < Difficulties.Count; i++)
            {
                foreach (MinigameController mg in Difficulties[i].Controllers)
                {
                    if (mg != null)
                        mg.gameObject.SetActive(false);
                }
            }

            if (Difficulties.Count == 0)
            {
                Debug.LogError("MinigameObserver: Difficulties list is empty!");
                return;
            }

        }

        /// <summary>
        /// The tier is chosen and enabled before the start decision, the menu change and the
        /// already-won check, and the action listener is added last. A difficulty saved for this
        /// scene takes precedence over the global one, so a reloaded scene keeps the tier it
        /// started with.
        /// </summary>
        void Start()
        {
            // Загрузка сложности
            if (PRIRATIX.Profile.IsLocalVarExist("MinigameObserver_CurrentDifficulty", SceneName))
                CurrentDifficulty = PRIRATIX.Profile.LoadLocalVar<int>("MinigameObserver_CurrentDifficulty", SceneName);
            else
                CurrentDifficulty = (int)PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty();

            // A difficulty past the end falls back to the last tier: with two tiers and
            // CurrentDifficulty 3, tier 1 is used.
            GamesList = CurrentDifficulty < Difficulties.Count ? Difficulties[CurrentDifficulty].Controllers : Difficulties[Difficulties.Count - 1].Controllers;

            // Turns back on only the chosen tier's controllers that Awake switched off.
            foreach (MinigameController mg in GamesList)
            {
                if (mg != null)
                    mg.gameObject.SetActive(true);
            }

            if (MinigameAction == null)
                Debug.LogError("MinigameAction == null");

            // With no separate start action, the CanExecute of the finishing action decides
            // whether the minigame may start.
            if (MinigameStartAction == null)
                MinigameStartAction = MinigameAction;


            // False when neither action is set, so such a minigame is not started here.
            bool bStartMinigame = MinigameStartAction != null && MinigameStartAction.CanExecute();

            // In single-level mode AlwaysStartInSingleLevel can force a start, but it never blocks
            // one the action allows.
            if (PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
                bStartMinigame = bStartMinigame || AlwaysStartInSingleLevel;

            // Also called when not starting, so the controllers are put into their inactive state.
            SetMinigamesActive(bStartMinigame);

			// Меняем геймплей меню.
			if(bStartMinigame && MinigameGameplayMenuName != string.Empty)
				base.StartCoroutine(DelayedChangeMenu(MinigameGameplayMenuName));

			// Завершили мини-игру. Бывает что экшен выполняется при загрузке сцены.
			if(MinigameAction && MinigameAction.Action.IsExecuted())
			{
				// WinCoroutine is started directly here, so MinigameAction is not executed again
				// and no win events are raised; with two or more observers under the same scene
				// root, nothing happens here.
				var sceneRootObject = PRIRATIX.SceneManager.GetSceneRoot(this.transform);
				
				var obs = sceneRootObject.GetComponentsInChildren<MinigameObserver>();
				if(obs.Length < 2)
				{
					// На сцене только одна мини-игра (задание).
					base.StartCoroutine(WinCoroutine());
				}
			}

            // This is a static event, so the unsubscribe in OnDestroy stops the manager from
            // calling into a destroyed observer.
            Adv.advActionsManager.OnActionExecuteFinish += advActionsManager_OnActionExecuteFinish;
        }

        void OnDestroy()
        {
            Adv.advActionsManager.OnActionExecuteFinish -= advActionsManager_OnActionExecuteFinish;
        }

		/// <summary>
		/// Waits one frame before switching the gameplay menu; the name is checked again because it
		/// arrives as a parameter.
		/// </summary>
		private IEnumerator DelayedChangeMenu(string minigameGameplayMenuName)
		{
			// wait for widgets shown.
			yield return null;

			if(minigameGameplayMenuName != string.Empty)
				PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.ShowGameplayMenu(minigameGameplayMenuName);
		}


        /// <summary>
        /// Runs after any adventure action finishes. Until the minigame is won or skipped, it
        /// retries the start condition, so a minigame held back in Start begins as soon as its
        /// start action can execute.
        /// </summary>
        void advActionsManager_OnActionExecuteFinish(Adv.advAction action)
        {
            if (bSkipped == false & bWin == false)
            {
                if (MinigameStartAction == null)
                    MinigameStartAction = MinigameAction;

                if (MinigameStartAction && MinigameStartAction.CanExecute() && !IsGameStarted)
                {
                    SetMinigamesActive(true);

					if(MinigameGameplayMenuName != string.Empty)
						base.StartCoroutine(DelayedChangeMenu(MinigameGameplayMenuName));
                }
            }
            // Completion of ActionToWin is the second win condition, and it is checked one second
            // later through DelayedCheckGameStates.
            if (!bSkipped && ActionToWin && ActionToWin.Action == action)
                base.StartCoroutine(DelayedCheckGameStates(1f));
        }

        /// <summary>
        /// With true, it subscribes to each controller's state changes and starts the controller.
        /// With false, it still enables the GameObjects but calls SetMinigameActive(false). Every
        /// GameObject is enabled in the first loop before any controller is started in the second.
        /// </summary>
        void SetMinigamesActive(bool bActive)
        {
            if (Difficulties.Count == 0)
            {
                Debug.LogError("MinigameObserver " + name + ": Difficulties.Count == 0");
                return;
            }

            if (bActive)
            {
                IsGameStarted = true;
                // Storing the tier here makes Start reuse it on a later load of this scene.
                PRIRATIX.Profile.SaveLocalVar<int>("MinigameObserver_CurrentDifficulty", CurrentDifficulty, SceneName);
            }

            foreach (MinigameController mg in GamesList)
            {
                if (mg == null)
                    continue;

                if (bActive)
                {
                    // Subscribed only when starting; IsGameStarted keeps Start and the finish
                    // handler from subscribing twice.
                    mg.OnGameStateChanged += OnGameStateChangedHandler;
                }
                mg.gameObject.SetActive(true);
            }
            foreach (MinigameController mg in GamesList)
            {
                if (mg == null)
                    continue;

                if (bActive)
                    mg.StartMinigame();
                else
                    mg.SetMinigameActive(false);
            }

            // Raised only for a real start, after every controller has received StartMinigame.
            if (bActive && OnMinigameStarted != null)
                OnMinigameStarted(this);
        }

        /// <summary>
        /// Any single controller change triggers a full recheck of all controllers.
        /// </summary>
        void OnGameStateChangedHandler(MinigameController controller)
        {
            CheckGameStates();
        }

        /// <summary>
        /// Wins only when every non-null controller reports its win state and ActionToWin, if set,
        /// has executed. For example, with two controllers where the second is not yet in its win
        /// state, it returns and waits for the next change.
        /// </summary>
        void CheckGameStates()
        {
            foreach (MinigameController mg in GamesList)
                if (mg != null && mg.IsInWinState() == false)
                    return;

            if (ActionToWin != null && ActionToWin.Action.IsExecuted() == false)
                return;

            Win();
        }

        IEnumerator DelayedCheckGameStates(float delay_in_ses)
        {
            yield return new WaitForSeconds(delay_in_ses);

            CheckGameStates();
        }

        /// <summary>
        /// The bWin guard means controller events after completion change nothing.
        /// </summary>
        void Win()
        {
            if (bWin)
                return;

            bWin = true;
           
            // Only controllers that are still active get marked completed.
            foreach (MinigameController mg in GamesList)
            {
                if (mg != null && mg.IsActive())
                    mg.SetCompleted();
            }

            // OnMinigameWinEffect fires before MinigameAction executes; OnMinigameWin fires after
            // it.
            if (OnMinigameWinEffect != null)
                OnMinigameWinEffect(this);

            OnWin();
        }

        /// <summary>
        /// Shared ending of both the normal win and the skip. When a gameplay menu is configured,
        /// the menu named by the first advMenuSelector under the scene root is shown again.
        /// </summary>
        void OnWin()
        {
			// Меняем меню.
			if(MinigameGameplayMenuName != string.Empty)
			{
				var sceneRootObject = PRIRATIX.SceneManager.GetSceneRoot(this.transform);
				if(sceneRootObject)
				{
					var menuSelector = sceneRootObject.GetComponentInChildren<Adv.advMenuSelector>();
					if(menuSelector)
						PRIRATIX.SingletonMB<Adv.advGameplayMenuManager>.Instance.ShowGameplayMenu(menuSelector.MenuName);
				}
			}

			// Выполняем экшены.
            if (MinigameAction)
                MinigameAction.Execute();
            else
                Debug.LogError("MinigameAction == null");

            // Subscribers receive this after MinigameAction has executed and before the exit
            // coroutine starts.
            if (OnMinigameWin != null)
                OnMinigameWin(this);

			// Плавный выход.
            StartCoroutine(WinCoroutine());
        }

        //Доступность скипа
        public bool IsSkipAvailable()
        {
            // Skip is never offered when the first controller is an AHOController, after a skip,
            // or once the action has executed. Otherwise it is available when the action can
            // execute now, or else when DependencyCanExecute allows it.
            bool ret = false;
            bool ahoGame = false;

            if (GamesList != null && GamesList.Count > 0)
            {
                ahoGame = (GamesList[0] as AHOController) != null;
            }

            if (!ahoGame && bSkipped == false && MinigameAction && MinigameAction.Action && MinigameAction.Action.GetExecuted() == false)
            {
                if (MinigameAction.Action.CanExecute())
                    ret = true;
                else
                    ret = MinigameAction.DependencyCanExecute();
            }

            return ret;
        }

        /// <summary>
        /// The skip flag is set first so repeated calls return at once; the action's dependencies
        /// execute immediately, and the rest of the completion waits in SkipCoroutine.
        /// </summary>
        public void Skip()
        {
            if (bSkipped)
                return;

            bSkipped = true;

            if (!MinigameAction)
            {
                Debug.LogError("MinigameAction == null");
            }
            else
            {
                MinigameAction.DependencyExecute();
            }

            if (OnMinigameSkip != null)
                OnMinigameSkip(this);

            StartCoroutine(SkipCoroutine());
        }

        IEnumerator SkipCoroutine()
        {
            // Gameplay stays locked while the skip animations and waits run.
            PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = true;

            // Slot layout: one slot per controller, slot GamesList.Count for the action-unlock
            // wait, and slot GamesList.Count + 1 for the skip effect when one is set. Three
            // controllers plus an effect give five slots, with the effect at index 4.
            YieldInstruction[] skip_instr = new YieldInstruction[GamesList.Count + (SkipEffect == null ? 1 : 2)];

            int i = 0;
            while (i < GamesList.Count)
            {
                // A null controller leaves a null slot.
                if (GamesList[i] != null)
                    skip_instr[i] = GamesList[i].Skip();
                else
                    skip_instr[i] = null;
                i++;
            }

            if (SkipEffect != null)
            {
                var eff = PRIRATIX.gzEffect.InstantiateEffect(SkipEffect, transform.parent, false, false);
                skip_instr[GamesList.Count + 1] = eff.WaitForAnimation(null);
            }

            // This slot is filled whether or not SkipEffect is set.
            skip_instr[GamesList.Count] = StartCoroutine(WaitForUnlockActions());

            yield return this.WaitForCoroutines(skip_instr);

            // Выполняем экшен для завершения миниигры, указанный в ActionToWin.
            if (ActionToWin)
            {
                // Runs only after all waits, and gets one second before the win sequence.
                ActionToWin.Execute();
                yield return new WaitForSeconds(1f);
            }

            // Завершили миниигру.
            PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = false;
            // Gameplay is unlocked before OnWin, and WinCoroutine locks it again for the exit
            // animations.
            OnWin();
        }

        /// <summary>
        /// Ends only when the lock flag reads false both before and after a two-frame wait; a lock
        /// seen at either reading restarts the loop.
        /// </summary>
        IEnumerator WaitForUnlockActions()
        {
            while(true)
            {
                bool locked = Adv.advActionsManager.GetInstance().LockActionsExecute;

                yield return null;
                yield return null;

                // Ждем когда разблокируют выполнение экшенов.(выполняется экшен в миниигре из list-а).
                if(locked == false && Adv.advActionsManager.GetInstance().LockActionsExecute == false)
                    break;
            }
        }

        /// <summary>
        /// Keeps gameplay locked until every controller's Win instruction and the win effect
        /// finish, then unlocks and runs the move action.
        /// </summary>
        IEnumerator WinCoroutine()
        {
            PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = true;

            // One slot per controller, plus one at index GamesList.Count for WinEffect when it is
            // set.
            YieldInstruction[] win_instr = new YieldInstruction[GamesList.Count + (WinEffect == null ? 0 : 1)];

            int i = 0;
            while (i < GamesList.Count)
            {
                if (GamesList[i] != null)
                    win_instr[i] = GamesList[i].Win();
                else
                    win_instr[i] = null;
                i++;
            }

            if (WinEffect != null)
            {
                var eff = PRIRATIX.gzEffect.InstantiateEffect(WinEffect, transform.parent, false, false);
                win_instr[GamesList.Count] = eff.WaitForAnimation(null);
            }

            yield return this.WaitForCoroutines(win_instr);
            PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay = false;

            MoveOnWin();
        }

        // Выполняет переход после того как миниигра завершена.
        void MoveOnWin()
        {
            // Only one of the two move actions is used: in single-level mode, a missing
            // WinMoveAction_SingleLevel means no move even if WinMoveAction is set.
            if(PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode)
            {
                if(WinMoveAction_SingleLevel)
                    WinMoveAction_SingleLevel.Execute();
            }
            else
            {
                if(WinMoveAction)
                    WinMoveAction.Execute();
            }
        }
    }
}
