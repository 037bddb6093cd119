/*
 * Base component for a hidden-object game. It holds the game's state and raises OnGameStateChanged
 * whenever that state is set. It also runs the shared start, finish and hint logic, which
 * subclasses extend through the OnStartHO and OnHOFinish hooks. StartHO moves the state to
 * Started, and subclasses move it on through ChangeState; advHOObserver reacts to Finished by
 * calling HOFinish. HOFinish grants the timing and no-hint achievements outside single-level mode,
 * then calls the hook. Hints go through HintEvent, which records in the player profile that a hint
 * was used and passes the hinted item to per-instance and static listeners.
 */
using UnityEngine;

namespace Adv
{
	public partial class advHOControllerBase : MonoBehaviour 
	{
		public event GameStateChangedHandler OnGameStateChanged;
		public event HintHandler OnHint;
		public delegate void GameStateChangedHandler(advHOControllerBase controller);
		public delegate void HintHandler(GameObject item, GameObject inventoryItem, bool bMove);
		public static event HintHandler OnHintBroadcast;

		[Tooltip("Префаб с эффектами, которые проигрываются при нахождении итемов.")]
		public PRIRATIX.gzEffect ItemFindEffectPrefab = null;
		[Tooltip("Леер, определяющий сортировку итема во время эффекта (для того, чтобы можно было выбирать, например, показывать итем над партиклами или под.")]
		public int ItemSortingLayerIDDuringEffect = 0;

		private HOState state = HOState.New;
		public HOState State
		{
			get{ return state; }
		}

		/// <summary>
		/// Resolved from the transform on first access and cached after that; it keys the profile
		/// variable behind HintUsed.
		/// </summary>
		private string _SceneName = null;
		protected string SceneName
		{ 
			get { if (_SceneName == null){_SceneName = PRIRATIX.SceneManager.GetSceneName(transform);} return _SceneName; }
		}

		/// <summary>
		/// Subclasses advance the state through this method. Listeners run synchronously after the
		/// new value is stored, so they read the updated State.
		/// </summary>
		protected void ChangeState(HOState newState)
		{
			state = newState;
			if(OnGameStateChanged != null)
				OnGameStateChanged(this);
		}

		public virtual void HOFinish()
		{
			// Stays 0 when no TimeCounter is found among the children, so the time check below
			// passes.
			float timePool = 0;
			PRIRATIX.TimeCounter timeCounter = GetComponentInChildren<PRIRATIX.TimeCounter>();
			if(timeCounter)
				timePool = timeCounter.GetTime();

			// Example: a counter reporting 95 earns the timed achievements and one reporting 130
			// does not; in single-level mode neither block grants anything.
			const float ALL_ITEMS_TIME = 120.0f;
			if(timePool <= ALL_ITEMS_TIME && PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode == false)
			{
				PRIRATIX.Achievements.GetInstance().SetItemCollected("HO_FinishTime", true);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_FinishTime_Several", 1);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_FinishTime_All", 1);
				
				PRIRATIX.Achievement achvSeveral = (PRIRATIX.Achievement)PRIRATIX.Achievements.GetInstance().GetItem("HO_FinishTime_Several");
				PRIRATIX.Achievement achvAll = (PRIRATIX.Achievement)PRIRATIX.Achievements.GetInstance().GetItem("HO_FinishTime_All");
			}


			if(HintUsed == false && PRIRATIX.SingletonMB<PRIRATIX.GameManager>.Instance.IsSingleLevelMode == false)
			{
				PRIRATIX.Achievements.GetInstance().SetItemCollected("HO_WithoutHint", true);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_WithoutHint_Several", 1);
				PRIRATIX.Achievements.GetInstance().AddItemProgressValue("HO_WithoutHint_All", 1);

				PRIRATIX.Achievement achvSeveral = (PRIRATIX.Achievement)PRIRATIX.Achievements.GetInstance().GetItem("HO_WithoutHint_Several");
				PRIRATIX.Achievement achvAll = (PRIRATIX.Achievement)PRIRATIX.Achievements.GetInstance().GetItem("HO_WithoutHint_All");
			}

			OnHOFinish();
		}

		protected virtual void OnHOFinish()
		{
		}

		public void StartHO()
		{
			state = HOState.Started;
			if(OnGameStateChanged != null)
				OnGameStateChanged(this);

			OnStartHO();
		}

		protected virtual void OnStartHO()
		{
		}

		/// <summary>
		/// The base version only marks a hint as used and returns false. It passes no item to
		/// HintEvent, so no listener is raised; subclasses override it to give a real hint.
		/// </summary>
		public virtual bool Hint()
		{
			HintEvent(null, null, false);
			return false;
		}

		protected void HintEvent(GameObject item, GameObject inventoryItem, bool bMove)
		{
			// With the Auto cheat on, hints do not count against the no-hint achievement.
			if(PRIRATIX.SingletonMB<PRIRATIX.CheatsManager>.Instance.GetCheatOn("Auto") == false)
				HintUsed = true;

			if(item)
			{
				Debug.Log("advHOControllerBase::Hint: " + item.name);

				// Listeners are raised with the bMove value the caller passed.
				if(OnHint != null)
					OnHint(item, inventoryItem, bMove);
				if(OnHintBroadcast != null)
					OnHintBroadcast(item, inventoryItem, bMove);
			}
		}

		/// <summary>
		/// Persisted per scene under a key built from the GameObject name, so it survives reloads.
		/// It reads false until first saved, and controllers whose GameObjects share a name in one
		/// scene share the flag.
		/// </summary>
		public bool HintUsed
		{ 
			get { return (PRIRATIX.Profile.IsLocalVarExist(this.gameObject.name + "_HintUsed_", SceneName)) && (PRIRATIX.Profile.LoadLocalVar<bool>(this.gameObject.name + "_HintUsed_", SceneName)); }
			set { PRIRATIX.Profile.SaveLocalVar<bool>(this.gameObject.name + "_HintUsed_", value, SceneName); }
		}

		protected void Start()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnEnable()
		{
			
		}

		protected virtual void OnDisable()
		{
			
		}
	}
}
