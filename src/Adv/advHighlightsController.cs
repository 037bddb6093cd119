/*
 * Places highlight effects over interactive zones in the current scene to show the player what can
 * be done next. RefreshActionHighlights rebuilds the list from every action component under the
 * scene root and gives each a priority; it runs at start, after each action finishes and on
 * unpause. The list stays sorted by priority and then by insertion order. A timer coroutine picks
 * what to show: in the default in-turn mode, one random top-priority entry at a time, rotating
 * every 5 seconds, while the All modes show every entry or only the top priority at once. Pausing
 * the scene stops the timer and disables the component until it resumes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using AC;


namespace Adv
{
	public class advHighlightsController : MonoBehaviour
	{
		/// <summary>
		/// One requested highlight. index records insertion order for breaking ties, a lower
		/// priority sorts first, and bactivated tells whether it is currently shown.
		/// </summary>
		public class HighlightDesc
		{
			public advActionMB actionMB = null;
			public PRIRATIX.gzEffect effect = null;
			public bool bforce = false;

			public int index = 0;
			public int priority = 0;
			public bool bactivated = false;
		}

		public enum advHighlightPeriodicity
		{
			HighPriority_All,
			HighPriority_EachInTurn,
			All,
			All_InTurn,
		}

		/// <summary>
		/// Incremented on every add, so indices are unique and rising.
		/// </summary>
		private int HighlightsCounter = 0;

		/// <summary>
		/// In the in-turn modes this is the entry being shown, and while it is set no other entry
		/// is activated.
		/// </summary>
		private HighlightDesc CurrentHighlight = null;

		public PRIRATIX.gzEffect HighlightEffectSmall = null;
		public PRIRATIX.gzEffect HighlightEffectMiddle = null;
		public PRIRATIX.gzEffect HighlightEffectStrong = null;

		private List<HighlightDesc> Highlights = new List<HighlightDesc>();
		/// <summary>
		/// Default mode: one top-priority entry at a time.
		/// </summary>
		private advHighlightPeriodicity HighlightType = advHighlightPeriodicity.HighPriority_EachInTurn;

		void OnEnable()
		{
			// Action-finish events follow the enabled state. The pause events are bound in Start
			// and OnDestroy instead, so an unpause still arrives after OnPaused has disabled the
			// component.
			advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
		}

		void OnDisable()
		{
			advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
		}

		void Start()
		{
			PRIRATIX.gzApplication.OnGamePaused += OnPaused;
			PRIRATIX.GameManager.OnLevelPaused += OnLevelPaused;
			RefreshActionHighlights();
			// The first pick happens 2 seconds after start.
			StartCoroutine(WaitAndUpdateHighlight(2.0f));
		}

		void OnDestroy()
		{
			PRIRATIX.gzApplication.OnGamePaused -= OnPaused;
			PRIRATIX.GameManager.OnLevelPaused -= OnLevelPaused;
		}

		void OnActionExecuteFinish(advAction action)
		{
			RefreshActionHighlights();
		}

		void OnLevelPaused(PRIRATIX.RootObject level, bool bPause)
		{
			// Only pauses of this component's own scene root count.
			if(level == PRIRATIX.SceneManager.GetSceneRoot(transform))
			{
				OnPaused(bPause);
			}
		}

		void OnPaused(bool bPause)
		{
			if (bPause)
			{
				// Stops the pending update so the rotation halts; unpausing rebuilds the list and
				// restarts it.
				StopAllCoroutines();
				enabled = false;
			}
			else
			{
				enabled = true;
				
				RefreshActionHighlights();
				StartCoroutine(WaitAndUpdateHighlight(2.0f));
			}
		}

		public void AddZoneHighlight(advActionMB actionMB, PRIRATIX.gzEffect effect, int priority, bool bcheck_save)
		{
			// Saved zones are skipped: RemoveZoneHighlight with bcheck_save stores 1 under the
			// action's name, and any value above 0 blocks re-adding.
			if(bcheck_save)
			{
				string scene = (actionMB.Action == null ? "unknown" : actionMB.Action.SceneName);
				if(PRIRATIX.Profile.IsLocalVarExist(actionMB.name + "_highlight", scene) && PRIRATIX.Profile.LoadLocalVar<int>(actionMB.name + "_highlight", scene) > 0)
					return;
			}

			HighlightDesc hdesc = new HighlightDesc();
			hdesc.actionMB = actionMB;
			hdesc.effect = effect;

			hdesc.index = (++HighlightsCounter);
			hdesc.priority = priority;

			Highlights.Add(hdesc);

			// Example: adding priorities 2, 1, 2 with indices 1, 2, 3 sorts them to (1, index 2),
			// (2, index 1), (2, index 3).
			PriorityComparer comparer = new PriorityComparer();
			if(comparer != null)
				Highlights.Sort(comparer);

			// In the All modes, clearing the current entry lets the next update reactivate the
			// whole list, including the new entry.
			if(HighlightType != advHighlightPeriodicity.All_InTurn && HighlightType != advHighlightPeriodicity.HighPriority_EachInTurn)
				CurrentHighlight = null;
		}

		public void AddZoneHighlight_Small(advActionMB actionMB, bool bckeck_save, int priority = 3)
		{
			AddZoneHighlight(actionMB, HighlightEffectSmall, priority, bckeck_save);
		}

		public void AddZoneHighlight_Middle(advActionMB actionMB, bool bckeck_save, int priority = 2)
		{
			AddZoneHighlight(actionMB, HighlightEffectMiddle, priority, bckeck_save);
		}

		public void AddZoneHighlight_Strong(advActionMB actionMB, bool bckeck_save, int priority = 1)
		{
			AddZoneHighlight(actionMB, HighlightEffectStrong, priority, bckeck_save);
		}

		public void RemoveZoneHighlight(advActionMB actionMB, bool bcheck_save)
		{
			if(bcheck_save)
			{
				string scene = (actionMB.Action == null ? "unknown" : actionMB.Action.SceneName);
				PRIRATIX.Profile.SaveLocalVar<int>(actionMB.name + "_highlight", 1, scene);
			}

			// Only the first matching entry is removed; the loop breaks right after Remove, so the
			// changed list is not enumerated further.
			foreach(HighlightDesc hdesc in Highlights)
			{
				if(hdesc.actionMB == actionMB)
				{
					DeactivateZoneHighlight(hdesc);

					bool bNeedUpdate = false;
					if(CurrentHighlight == hdesc)
					{
						CurrentHighlight = null;
						bNeedUpdate = true;
					}
					
					Highlights.Remove(hdesc);

					// In the in-turn modes, removing the shown entry immediately shows the first
					// remaining one.
					if(HighlightType != advHighlightPeriodicity.All && HighlightType != advHighlightPeriodicity.HighPriority_All)
					{
						if(bNeedUpdate && Highlights.Count > 0)
						{
							ActivateZoneHighlight(Highlights[0]);
							CurrentHighlight = Highlights[0];
						}
					}
					else
					{
						Highlights = null;
					}
					
					break;
				}
			}
		}

		public void RemoveAllHighlights()
		{
			foreach(HighlightDesc hdesc in Highlights)
			{
				DeactivateZoneHighlight(hdesc);
			}

			CurrentHighlight = null;
			Highlights.Clear();
		}

		private void SetHighlightType(advHighlightPeriodicity type)
		{
			HighlightType = type;
		}

		public void ActivateZoneHighlight(HighlightDesc hdesc)
		{
			if(hdesc.bactivated)
				return;

			// The in-turn modes show one highlight at a time.
			if(CurrentHighlight != null &&
				(HighlightType == advHighlightPeriodicity.All_InTurn || HighlightType == advHighlightPeriodicity.HighPriority_EachInTurn))
				return;

			// Zones whose GameObject is inactive get no effect, but the check at the end still
			// schedules the next update.
			if(hdesc.actionMB && hdesc.actionMB.gameObject.activeSelf)
			{
				PRIRATIX.gzEffect eff = PRIRATIX.gzEffect.InstantiateEffect(hdesc.effect, hdesc.actionMB.transform);
				if(eff != null)
				{
					CurrentHighlight = hdesc;
					hdesc.bactivated = true;

					// The effect is centred on the 2D collider, else on the 3D collider, else at
					// the world origin.
					Vector3 center = new Vector3();
					Collider2D col = hdesc.actionMB.GetComponent<Collider2D>();
					if(col != null)
					{
						center = col.bounds.center;
					}
					else
					{
						Collider c = hdesc.actionMB.GetComponent<Collider>();
						if(c != null)
						{
							center = c.bounds.center;
						}
					}

					eff.transform.position = center;
				}
			}

			// Each in-turn activation schedules the next rotation 5 seconds later, and this chain
			// keeps the rotation going.
			if(HighlightType != advHighlightPeriodicity.All && HighlightType != advHighlightPeriodicity.HighPriority_All)
				StartCoroutine(WaitAndUpdateHighlight(5.0f));
		}

		public void DeactivateZoneHighlight(HighlightDesc hdesc)
		{
			// Resets the flag and frees the in-turn slot, so another entry can be shown.
			if(hdesc.bactivated == false)
				return;

			if(CurrentHighlight == hdesc)
				CurrentHighlight = null;

			hdesc.bactivated = false;
		}

		public void SetHighlightsVisible(bool visible)
		{
			foreach(HighlightDesc hdesc in Highlights)
			{
				if(visible)
					ActivateZoneHighlight(hdesc);
				else
					DeactivateZoneHighlight(hdesc);
			}
		}

		private void WaitAndUpdateHighlight()
		{
			// With nothing to show, or with gameplay locked (as during an HO finish), it checks
			// again in 5 seconds.
			if(Highlights.Count <= 0 || PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.LockGameplay)
			{
				StartCoroutine(WaitAndUpdateHighlight(5.0f));
				return;
			}

			if(HighlightType == advHighlightPeriodicity.All || HighlightType == advHighlightPeriodicity.HighPriority_All)
			{
				// In the All modes the list is activated once per change. The activations set
				// CurrentHighlight, and AddZoneHighlight clears it.
				if(CurrentHighlight == null)
				{
					int startPriority = Highlights[0].priority;

					foreach(HighlightDesc hdesc in Highlights)
					{
						// HighPriority_All turns off active entries whose priority differs from
						// the first entry's, which is the highest because the list is sorted.
						if(HighlightType == advHighlightPeriodicity.HighPriority_All && startPriority != hdesc.priority && hdesc.bactivated)
						{
							DeactivateZoneHighlight(hdesc);
						}
						else
						{
							ActivateZoneHighlight(hdesc);
						}
					}
				}
			}
			else
			{
				if(CurrentHighlight != null)
				{
					DeactivateZoneHighlight(CurrentHighlight);
					CurrentHighlight = null;
				}

				if(Highlights.Count > 0)
				{
					// Sorting puts all top-priority entries first, so counting them gives the
					// range to pick from. Example: priorities 1, 1, 2 give a count of 2, and
					// Random.Range(0, 2) picks index 0 or 1.
					int samePriorityCnt = 0;
					int startPriority = Highlights[0].priority;
					foreach(HighlightDesc hd in Highlights)
					{
						if(hd.priority == startPriority)
							samePriorityCnt++;
					}

					int index = UnityEngine.Random.Range(0, samePriorityCnt);

					ActivateZoneHighlight(Highlights[index]);
				}
			}
		}

		public class PriorityComparer: IComparer<HighlightDesc>
		{
			public int Compare(HighlightDesc desc1, HighlightDesc desc2)
			{
				// Nulls sort first, then lower priority values, then earlier indices.
				if (desc1 == null) 
				{
					if (desc2 == null)
						return 0;
					return -1;
				}

				if (desc2 == null)
					return 1;

				if(desc1.priority == desc2.priority)
					return desc1.index.CompareTo(desc2.index);

				return desc1.priority.CompareTo(desc2.priority);
			}	
		}

		private void RefreshActionHighlights()
		{
			// Обновляем доступные локации
			PRIRATIX.SingletonMB<advMap>.Instance.UpdateLocations(null);
		
			// Очищаем предыдущие подсветки
			RemoveAllHighlights();
			
			// Добавляем подсветки
			PRIRATIX.GameManager.GameDifficulty diff = PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.GetDifficulty();
			// Expert difficulty gets no highlights; the list has already been cleared above.
			if(diff == PRIRATIX.GameManager.GameDifficulty.Expert)
				return;
		
			PRIRATIX.RootObject rootObj = PRIRATIX.SceneManager.GetSceneRoot(transform);
			if(rootObj == null)
				return;
			advActionMB[] actionMBs = rootObj.GetComponentsInChildren<advActionMB>();
			foreach(advActionMB actionMB in actionMBs)
			{
				advAction action = actionMB.Action;
				if(!(bool)action)
					continue;

				// Plain move actions are skipped, while zoom moves are kept even after they have
				// run; unimportant actions that have already run are dropped.
				if(action.bMove && !action.bMoveZoom)
					continue;

				if(action.IsImportant == false && action.IsExecuted() && !action.bMoveZoom)
					continue;
				
				if(action.CanExecute() == false)
					continue;
				
				// An action that needs an item is highlighted only once the player holds that
				// item.
				if(action.UseItem != null)
				{
					if(advInventoryManager.LoadPlayerHaveItem(action.UseItem) == false)
						continue;
				}

				// Priority is 1 for important actions and 2 otherwise. For a zoom move it depends
				// on the target location: no location gives 3, ready actions give 1, any actions
				// give 2, and no actions give 10 if the move has run, else 2. Tutorial-hint zones
				// are forced to 3.
				int priority = 2;
				if(action.IsImportant)
				{
					priority = 1;
				}

				if(action.bMoveZoom)
				{
					advLocation location = PRIRATIX.SingletonMB<advMap>.Instance.GetLocation(action.MoveToSceneName);
					if(location == null)
					{
						priority = 3;
					}
					else
					{
						if(location.ReadyActions.Count > 0)
						{
							priority = 1;
						}
						else if(location.Actions.Count > 0)
						{
							priority = 2;
						}
						else
						{
							if(action.IsExecuted())
								priority = 10;
							else
								priority = 2;
						}
					}
				}

				if(IsHintAction(actionMB) == true)
				{
					priority = 3;
				}

				// Only priorities up to 3 are added, so a zoom move that has run to a location
				// with no actions (priority 10) gets no highlight; every added zone uses the small
				// effect.
				if(priority <= 3)
				{
					AddZoneHighlight_Small(actionMB, false, priority);
				}
			}
		}

		private bool IsHintAction(advActionMB actionMB)
		{
			bool bHint = false;
			advInteraction interaction = actionMB.GetComponent<advInteraction>();
			if(interaction != null)
			{
				List<AC.Action> actions = interaction.actions;
				foreach (AC.Action action in actions)
				{
					// A zone counts as a tutorial hint when its interaction contains an action
					// with this title.
					if(action.title == "Adv: Show tutorial panel")
					{
						bHint = true;
						break;
					}
				}
			}
			return bHint;
		}

		/// <summary>
		/// Waits, then runs the update above, which reschedules itself as needed.
		/// </summary>
		private IEnumerator WaitAndUpdateHighlight(float waitTime)
		{
			yield return new WaitForSeconds(waitTime);
			WaitAndUpdateHighlight();
		}
	}
}
