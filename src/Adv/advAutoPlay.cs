/*
 * Plays the game automatically while the "auto" cheat is on. Enabling the object hooks level, hint
 * and action-finish events, and Update then takes one step at a time. When nothing is running,
 * nothing is paused and no move is pending, Update skips a cutscene, or else skips available
 * minigames or HO scenes, or else asks advMap for a hint. OnHint stores the hinted action and the
 * next Update executes it. ActionIsExecuting stays set until OnActionExecuteFinish or a level
 * event clears it, and after each level start, zoom close or finished action CheckAutoActions
 * keeps Update idle until the scene's auto-execute actions settle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Adv
{
	public class advAutoPlay : PRIRATIX.SingletonMB<advAutoPlay>
	{
		public bool IsEnabled { get { return bEnabled; } }
		bool bEnabled = false;
		/// <summary>
		/// Set for a short window by Pause; Update does nothing while it is true.
		/// </summary>
		bool bPause = false;
		/// <summary>
		/// Action handed over by OnHint; Update moves it into ActionIsExecuting on the next frame.
		/// </summary>
		advAction ActionToExecute = null;
		/// <summary>
		/// Action currently being played; while it is non-null, Update starts nothing new.
		/// </summary>
		advAction ActionIsExecuting = null;
		/// <summary>
		/// Scene actions flagged AutoExecute, collected at level start; CheckAutoActions waits for
		/// them to settle.
		/// </summary>
		List<advActionMB> AutoExecuteActions = new List<advActionMB>();
		/// <summary>
		/// False while CheckAutoActions is polling, which keeps Update idle.
		/// </summary>
		bool bAutoActionsExecuted = true;
		/// <summary>
		/// Non-important actions whose interaction contains an item-collect action;
		/// CheckAutoActions marks each one executed once its dependency allows and then drops it
		/// from this list.
		/// </summary>
		List<advActionMB> AddExecuteActions = new List<advActionMB>();
		/// <summary>
		/// Set when a move is issued or a scene is skipped; cleared by DelayedStartProcess or a
		/// zoom close, so no step runs during the transition.
		/// </summary>
		bool bWaitForLevelStart = false;
		advRecordActionsVideo video;

		void OnEnable()
		{
			advMap.OnHint2 += OnHint;
			PRIRATIX.GameManager.OnLevelActivated += OnLevelStart;
			PRIRATIX.GameManager.OnLevelDeactivated += OnLevelClose;
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
			if (video == null)
				video = gameObject.AddComponent<advRecordActionsVideo>();
			// Manual time scale is 100 while autoplay is enabled and goes back to 1 in OnDisable.
			PRIRATIX.gzApplication.SetTimeScaleManual(100f);
		}
		void OnDisable()
		{
			advMap.OnHint2 -= OnHint;
			PRIRATIX.GameManager.OnLevelActivated -= OnLevelStart;
			PRIRATIX.GameManager.OnLevelDeactivated -= OnLevelClose;
			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
			PRIRATIX.gzApplication.SetTimeScaleManual(1f);
		}

		void Start()
		{
			PRIRATIX.CheatsManager.OnCheat += OnCheat;
			// The object starts inactive, so the OnEnable subscriptions happen only when the cheat
			// turns autoplay on, while OnCheat stays subscribed for the object's whole lifetime.
			gameObject.SetActive(false);
		}
		void OnDestroy()
		{
			PRIRATIX.CheatsManager.OnCheat -= OnCheat;
			base.OnDestroy();
		}

		void OnCheat(string name, bool bOn)
		{
			if (name == "auto")
			{
				if (bOn)
				{
					Debug.Log("AutoPlay is on.");
					bEnabled = true;
					bPause = false;
					// Resets all step state so leftovers from a previous run cannot block or
					// trigger Update.
					bAutoActionsExecuted = true;
					bWaitForLevelStart = false;
					ActionToExecute = ActionIsExecuting = null;
					PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsTestMode = true;
					gameObject.SetActive(true);
				}
				else
				{
					Debug.Log("AutoPlay is off.");
					bEnabled = false;
					PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsTestMode = false;
					gameObject.SetActive(false);
				}
			}
		}

		void OnLevelStart(PRIRATIX.RootObject level, bool bZoom)
		{
			// Activation is handled after one frame plus 0.2 s, so the level's objects exist
			// before they are scanned.
			StartCoroutine(DelayedStartProcess(0.2f));
		}
		IEnumerator DelayedStartProcess(float delay_in_sec)
		{
			yield return null;
			yield return new WaitForSeconds(delay_in_sec);
			bWaitForLevelStart = false;
			AutoExecuteActions.Clear();
			AddExecuteActions.Clear();
			advActionMB[] actions = FindObjectsOfType<advActionMB>();
			foreach (advActionMB action in actions)
			{
				if (action.Action)
				{
					if (action.AutoExecute)
						AutoExecuteActions.Add(action);
					if (!action.Action.IsImportant)
					{//если это не важное исполнение, то проверим, не нужен ли этот объект для инвентаря из другого места
						advInteraction interaction = action.GetComponent<advInteraction>();
						if (interaction && interaction.actions != null)
						{
							foreach (AC.Action a in interaction.actions)
							{
								// One item-collect action is enough, and the break keeps the same
								// component from being added twice.
								if (a is advActionCollectItem)
								{
									AddExecuteActions.Add(action);
									break;
								}
							}
						}
					}
				}
			}

			bAutoActionsExecuted = false;
			// Stops every coroutine on this component, including earlier CheckAutoActions and
			// Pause loops and pending delayed handlers, so only the fresh check and pause below
			// run.
			StopAllCoroutines();
			StartCoroutine(CheckAutoActions());
			StartCoroutine(Pause(0.2f));
			ActionIsExecuting = null;
		}

		void OnLevelClose(PRIRATIX.RootObject level, bool bZoom)
		{
			StartCoroutine(DelayedCloseProcess(0.2f, level, bZoom));
		}
		IEnumerator DelayedCloseProcess(float delay_in_sec, PRIRATIX.RootObject level, bool bZoom)
		{
			yield return null;
			yield return new WaitForSeconds(delay_in_sec);
			// Only zoom closes rebuild state here; a regular close keeps bWaitForLevelStart, so
			// Update stays idle until the next level activation.
			if (bZoom)
			{
				bWaitForLevelStart = false;
				// Matches are collected first and removed afterward because a List cannot be
				// changed while foreach iterates it.
				List<advActionMB> actionsToRemove = new List<advActionMB>();
				foreach (var action in AutoExecuteActions)
				{
					// Actions whose root transform is the closed level belong to it and are
					// dropped from both lists.
					if (action && level && action.transform.root == level.transform)
					{
						actionsToRemove.Add(action);
					}
				}
				foreach (var action in actionsToRemove)
				{
					AutoExecuteActions.Remove(action);
				}
				actionsToRemove.Clear();
				foreach (var action in AddExecuteActions)
				{
					if (action && level && action.transform.root == level.transform)
					{
						actionsToRemove.Add(action);
					}
				}
				foreach (var action in actionsToRemove)
				{
					AddExecuteActions.Remove(action);
				}

				bAutoActionsExecuted = false;
				StopAllCoroutines();
				StartCoroutine(CheckAutoActions());
				StartCoroutine(Pause(0.2f));
			}
			ActionIsExecuting = null;
		}


		/// <summary>
		/// Finishing an action frees Update again, but only after CheckAutoActions has let the auto
		/// actions settle.
		/// </summary>
		void OnActionExecuteFinish(advAction action)
		{
			ActionIsExecuting = null;
			StartCoroutine(CheckAutoActions());
			video.OnActionExecuteFinish();
		}
		void OnHint(advActionMB actionMB, advAction action)
		{
			// Hints with no action, or for AutoExecute or ExecuteAtStartup components, are
			// ignored.
			if (action != null && !actionMB.AutoExecute && !actionMB.ExecuteAtStartup)
			{
				ActionToExecute = action;
			}
		}

		IEnumerator Pause(float timeInSeconds)
		{
			bPause = true;
			yield return new WaitForSeconds(timeInSeconds);
			bPause = false;
		}

		/// <summary>
		/// Polls once per frame until no tracked auto action is both executable and unexecuted. For
		/// example, with two auto actions where one still has CanExecute true and IsExecuted false,
		/// the loop yields and checks again next frame. Destroyed components and ones without an
		/// Action are ignored.
		/// </summary>
		IEnumerator CheckAutoActions()
		{
			bAutoActionsExecuted = false;
			yield return null;
			if (AutoExecuteActions.Count > 0)
			{
				while (true) //REPEAT
				{
					bool bAllExecuted = true;
					foreach (advActionMB action in AutoExecuteActions)
					{
						if (action && action.Action)
						{
							if (action.Action.CanExecute() && !action.Action.IsExecuted())
							{
								bAllExecuted = false;
							}
						}
					}
					if (bAllExecuted)
					{
						break;
					}
					else
					{
						yield return null;
					}
				}
			}
			bAutoActionsExecuted = true;
			List<advActionMB> AddExecutedActions = new List<advActionMB>();
			foreach (advActionMB action in AddExecuteActions)
			{
				if (action && action.Action &&
					action.DependencyCanExecute() && !action.Action.IsExecuted())
				{
					// OnExecuted is called directly, so these actions complete without being
					// hinted or recorded.
					action.Action.OnExecuted();
					AddExecutedActions.Add(action);
				}
			}
			foreach (advActionMB action in AddExecutedActions)
			{
				AddExecuteActions.Remove(action);
			}
			StartCoroutine(Pause(0.1f));
		}

		void Update()
		{
			// Escape turns the "Auto" cheat off from inside autoplay.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.SetCheatOn("Auto", false);
				return;
			}

			if (ActionToExecute == null)
			{
				if (ActionIsExecuting == null && !bPause && bAutoActionsExecuted && !bWaitForLevelStart && !video.bInRecord &&
				!PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay)//не исполняется никакой сценарий и нет запланированных действий , нет открытых сцен minigame
				{
					// A cutscene takes priority: it is skipped and nothing else happens that
					// frame.
					advCutscene cutscene = FindObjectOfType<advCutscene>();
					if (cutscene)
					{
						cutscene.CutsceneSkip();
					}
					else
					{
						bool bSkip = false;
						Minigames.MinigameObserver[] obs = FindObjectsOfType<Minigames.MinigameObserver>();
						foreach (Minigames.MinigameObserver o in obs)
						{
							if (o.IsSkipAvailable())
							{
								o.Skip();
								bSkip = true;
								// Skipping a minigame whose win action moves to another location
								// makes Update wait for that level to start.
								if (o.WinMoveAction && o.WinMoveAction.Action && o.WinMoveAction.Action.bMove)
									bWaitForLevelStart = true;
							}
						}
						if (!bSkip)
						{
							advHOObserver[] HOobs = FindObjectsOfType<advHOObserver>();
							foreach (advHOObserver o in HOobs)
							{
								if (o.IsSkipAvailable())
								{
									o.Skip();
									bSkip = true;
									// Every HO skip waits for a level start.
									bWaitForLevelStart = true;
								}
							}
						}
						if (!bSkip && !PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay)
						{
							// The hint is requested only when nothing was skipped and gameplay is
							// still not locked.
							PRIRATIX.SingletonMB<advMap>.Instance.Hint();
						}
					}
				}
			}
			else
			{
				// The queued action is taken one frame after OnHint set it; a move action also
				// sets bWaitForLevelStart, which keeps Update idle until the destination level
				// activates.
				ActionIsExecuting = ActionToExecute;
				ActionToExecute = null;
				if (ActionIsExecuting.bMove)
					bWaitForLevelStart = true;
				ExecuteAction();
			}
		}

		void ExecuteAction()
		{
			// With the "Sound" cheat on, actions that are neither moves nor zoom moves go through
			// the video recorder; all others are executed at once.
			if (!ActionIsExecuting.bMove && !ActionIsExecuting.bMoveZoom && PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Sound"))
			{
				video.RecordActionVideo(ActionIsExecuting);
			}
			else
			{
				ActionIsExecuting.OnExecuted();
			}
		}
	}
}
