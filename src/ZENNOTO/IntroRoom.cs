/*
 * Drives the IntroRoom tutorial and the first-run question about interactive help. Two buttons
 * save the InteractiveHelp global option as false or true, raise their static OnAnswer event and
 * unload the Question scene; IntroRoom listens to that event, sets the tutorial switch action to
 * match, and starts the tutorial when help is on. When help is on or the option is unset and the
 * tutorial has not ended, Awake resets every scene action except the switch so the room can be
 * played from the start. Once started, the tutorial moves between stages as the listed actions
 * finish, as the bulb is dragged, and as a gamepad is activated or its cursor moved.
 */
using System;
using UnityEngine;
using Adv;
using PRIRATIX;

namespace ZENNOTO
{
    /// <summary>
    /// Saves the option before notifying listeners, so handlers that read it back, like
    /// IntroRoom.OnAnswer, see the new value.
    /// </summary>
    public class Btn_TutorialNo : ButtonBase
    {
        public delegate void AnswertHandler();
        public static event AnswertHandler OnAnswer;
        protected override void OnClick()
        {
            Profile.SaveGlobalVar("InteractiveHelp", false, false);
            if(OnAnswer != null) OnAnswer();
            SingletonMB<SceneManager>.Instance.UnloadScene("Question", false);
        }
    }

    /// <summary>
    /// Mirrors the No button with the option saved as true.
    /// </summary>
    public class Btn_TutorialYes : ButtonBase
    {
        public delegate void AnswertHandler();
        public static event AnswertHandler OnAnswer;
        protected override void OnClick()
        {
            Profile.SaveGlobalVar("InteractiveHelp", true, false);
            if (OnAnswer != null) OnAnswer();
            SingletonMB<SceneManager>.Instance.UnloadScene("Question", false);
        }
    }

    public class IntroRoom : MonoBehaviour
    {
        /// <summary>
        /// Total gamepad cursor travel, summed from OnCursorMove distances at stage 0, needed
        /// before the tutorial advances; moves of 120, 100 and 90 reach 310 and advance on the
        /// third.
        /// </summary>
        const float GamepadMoveTreshold = 300f;

        public advActionMB TutorialSwitchAction;
        public advActionMB LampFlashAction;
        public advActionMB Box02OpenAction;
        public advActionMB LampOutAction;
        public advActionMB LampMoveAction;
        public advActionMB TakeLampAction;
        public advActionMB LampInAction;
        public advActionMB LampOnAction;
        float GamepadMoveDistance = 0;
        /// <summary>
        /// Set once the cursor has travelled far enough; OnRewiredActivate checks it so turning the
        /// gamepad on again does not send the tutorial back to the cursor stage.
        /// </summary>
        bool CursorMoveDone = false;

        void OnEnable()
        {
            advActionsManager.OnActionExecuteFinish += OnActionExecute;
            DragableObject.OnDragStartBroadcast += OnDragStart;
            DragableObject.OnDragEndBroadcast += OnDragEndBroadcast;
            Btn_TutorialYes.OnAnswer += OnAnswer;
            Btn_TutorialNo.OnAnswer += OnAnswer;
            GamepadManager.OnActivate += OnRewiredActivate;
            GamepadCursorController.OnCursorMove += OnGamepadCursorMove;
        }

        void OnDisable()
        {
            advActionsManager.OnActionExecuteFinish -= OnActionExecute;
            DragableObject.OnDragStartBroadcast -= OnDragStart;
            DragableObject.OnDragEndBroadcast -= OnDragEndBroadcast;
            Btn_TutorialYes.OnAnswer -= OnAnswer;
            Btn_TutorialNo.OnAnswer -= OnAnswer;
            GamepadManager.OnActivate -= OnRewiredActivate;
            GamepadCursorController.OnCursorMove -= OnGamepadCursorMove;
        }

        void Awake()
        {
            // Expert turns the switch action off and skips the reset; Start also skips the
            // question and the tutorial there.
            if (SingletonMB<GameManager>.Instance.GetDifficulty() == GameManager.GameDifficulty.Expert)
            {
                SetTutorialOn(false);
            }
            else
            {
                bool bOptionExist = Profile.IsGlobalVarExist("InteractiveHelp", false);
                bool bInteractiveHelp = Profile.LoadGlobalVar<bool>("InteractiveHelp", false);
                // An unset option counts like help on, because Start will ask the question and a
                // yes answer needs the scene already reset, since Awake runs before Start.
                if (!bOptionExist || bInteractiveHelp)
                {
                    bool bTutorialStarted = TutorialsManager.GetInstance().IsTutorialEnded("IntroRoom");
                    if (!bTutorialStarted)
                    {
                        advActionMB[] list_ = FindObjectsOfType<advActionMB>();
                        foreach (advActionMB item in list_)
                        {
                            // The switch is left alone because its executed flag records the help
                            // setting, which SetTutorialOn manages.
                            if (item == TutorialSwitchAction) continue;
                            if (item.Action != null)
                            {
                                item.Action.SetExecuted(false);
                            }
                        }
                    }
                }
            }
        }

        void Start()
        {
            if (SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
            {
                bool bOptionExist = Profile.IsGlobalVarExist("InteractiveHelp", false);
				bool bInteractiveHelp = Profile.LoadGlobalVar<bool>("InteractiveHelp", false);
				// With no saved option the question panel is shown and the tutorial waits for
				// OnAnswer; otherwise the saved option decides whether it starts at once.
				if (!bOptionExist)
                {
                    ShowQuestion();
                } else if (bInteractiveHelp)
                {
                    ShowTutorial();
                }
            }
            // Set on every difficulty, outside the tutorial branch.
            SingletonMB<boAchievementsChecker>.Instance.GameStarted = true;
        }

        void OnDestroy()
        {
            TutorialsManager.GetInstance().TutorialClose();
        }

        public void ShowQuestion()
        {
            SingletonMB<SceneManager>.Instance.LoadPanel("Question");
        }

        void OnAnswer()
        {
            // Reads back the option the button saved just before raising its event.
            bool bTutorailOn = Profile.LoadGlobalVar<bool>("InteractiveHelp", false);
            SetTutorialOn(bTutorailOn);
            if (bTutorailOn)
            {
                ShowTutorial();
            }
        }

        public void SetTutorialOn(bool bOn)
        {
            // OnExecuted flips the switch action, so presetting !bOn leaves it executed exactly when
            // help is on.
            if (TutorialSwitchAction && TutorialSwitchAction.Action)
            {
                TutorialSwitchAction.Action.SetExecuted(!bOn); 
                TutorialSwitchAction.Action.OnExecuted();
            }
        }

        public void ShowTutorial()
        {
            if(!TutorialsManager.GetInstance().IsTutorialEnded("IntroRoom"))
            {
                // Starts at stage 0 with a gamepad, whose cursor step comes first, and at stage 1
                // without one.
                TutorialsManager.GetInstance().TutorialStartAtStage("IntroRoom", SingletonMB<GamepadManager>.Instance.IsGamepadEnabled ? 0 : 1);
			}
        }

        void OnActionExecute(advAction action)
        {
            // Ignored unless a tutorial is running.
            if (!TutorialsManager.GetInstance().IsTutorialStarted())
                return;

            if (action != null)
            {
                if (action == LampFlashAction.Action
                    || action == Box02OpenAction.Action
                    || action == LampOutAction.Action
                    || action == LampMoveAction.Action
                    || action == LampInAction.Action
                    )
                {
                    TutorialsManager.GetInstance().TutorialNextStage();
                }

                if (action == TakeLampAction.Action)
                {
                    // Opens the docking pane, which OnDragStart closes when the bulb drag begins
                    // and OnDragEndBroadcast reopens if the bulb is dropped too early.
                    SingletonMB<advGameplayMenuManager>.Instance.OpenDockingPane(360000f);

					TutorialsManager.GetInstance().TutorialNextStage();
                    // With a gamepad the tutorial advances twice here, one stage more than
                    // without.
                    if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                    {
                        TutorialsManager.GetInstance().TutorialNextStage();
                    }
                }
                if (action == LampOnAction.Action)
                {
                    // Without a gamepad lighting the lamp finishes the tutorial; with one a
                    // further stage follows.
                    if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                    {
                        TutorialsManager.GetInstance().TutorialEnd();
                    } else
                    {
                        TutorialsManager.GetInstance().TutorialNextStage();
                    }
                }
            } 
        }

        void OnDragStart(DragableObject obj)
        {
            if (!TutorialsManager.GetInstance().IsTutorialStarted())
                return;

            if (obj && obj.name == "Intro_Light_Bulb")
            {
                TutorialsManager.GetInstance().TutorialNextStage();
                SingletonMB<advGameplayMenuManager>.Instance.CloseDockingPane();
            }
        }

        void OnDragEndBroadcast(DragableObject obj)
        {
            if (!TutorialsManager.GetInstance().IsTutorialStarted())
                return;

            if (obj && obj.name == "Intro_Light_Bulb")
            {
                // If the bulb was dropped before LampInAction executed, steps back one stage and
                // reopens the pane so the drag can be retried.
                if (LampInAction != null && LampInAction.Action != null && !LampInAction.Action.GetExecuted())
                {
                    TutorialsManager.GetInstance().TutorialPrevStage();
                    SingletonMB<advGameplayMenuManager>.Instance.OpenDockingPane(360000f);
                }
            }
        }

        /// <summary>
        /// Turning the gamepad off at stage 0 skips the cursor stage, and turning it on at stage 1
        /// returns to that stage unless the cursor step was already completed.
        /// </summary>
        void OnRewiredActivate(bool bRewiredActive)
        {
            if (TutorialsManager.GetInstance().IsTutorialStarted())
            {
                int iCurStage = TutorialsManager.GetInstance().TutorialCurrentStage();
                if (!bRewiredActive)
                {
                    if (iCurStage == 0)
                    {
                        TutorialsManager.GetInstance().TutorialNextStage();
                    }
                } else
                {
                    if (iCurStage == 1 && !CursorMoveDone)
                    {
                        TutorialsManager.GetInstance().TutorialPrevStage();
                    }
                }
            }
        }

        void OnGamepadCursorMove(float dist)
        {
            if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
            {
                if (TutorialsManager.GetInstance().IsTutorialStarted())
                {
                    if (TutorialsManager.GetInstance().TutorialCurrentStage() == 0)
                    {
                        GamepadMoveDistance += dist;
                        if (GamepadMoveDistance >= GamepadMoveTreshold)
                        {
                            TutorialsManager.GetInstance().TutorialNextStage();
                            CursorMoveDone = true;
                        }
                    }
                }
            }
        }
    }
}
