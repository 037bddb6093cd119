/*
 * Slides an inventory panel in and out by playing every UITweener on its object forward or in
 * reverse, and saves the open/closed state and the lock flag per scene in Profile local variables.
 * Opening goes through OpenStart, which sets Opening, and closing through CloseStart, which sets
 * Closing; the first tweener's finish callback, OnEffectFinished, then commits Opened or Closed
 * and raises OnEndAnim. While the panel is Opened, unlocked, IsOver is false and no click-click
 * item drag is active, Update counts StandTimeCounter down and starts closing at zero. The static
 * events let other components, such as the arrow, follow the animation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Adv
{
	public class advDockingPane : MonoBehaviour
	{
		/// <summary>
		/// When a menu comparer exists, its load-menu name overwrites the cache on every read, so
		/// state is kept per menu; if there is none, or it gives null, the scene name from the
		/// transform is used.
		/// </summary>
		protected string SceneName {
			get {
				if (PRIRATIX.SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer())
				{
					_SceneName = PRIRATIX.SingletonMB<advGameplayMenuManager>.Instance.GetMenuComparer().GetLoadMenuName();
				}

				if (_SceneName == null)
				{
					_SceneName = PRIRATIX.SceneManager.GetSceneName (transform);
				}

				return _SceneName;
			}
		}
		[Tooltip ("Кнопка, при клике на которую, инвентарь выезжает.")]
		public UIButton ButtonToOpen;
		[Tooltip ("Кнопка, блокирующая инвентарь в открытом состоянии.")]
		public UIToggle ButtonToLock;
		[Tooltip ("Блокировка инвентаря в открытом состоянии при 1-м запуске.")]
		public bool LockDefault;
		[Tooltip ("Зона, при наведении мышки на которую, выезжает инвентарь.")]
		public BoxCollider2D OverZone;
		[Tooltip ("Зона, при выходе мышки за границы которой, уезжает инвентарь.")]
		public BoxCollider2D OverEndZone;

        [Tooltip("Время в секундах, в течении которого показывается панелька, если открыта наведением мышки.")]
        public float StandTimeZoneOver = 0.01f;
        [Tooltip("Время в секундах, в течении которого показывается панелька, если открыта через клик на кнопку.")]
		public float StandTimeButtonClick = 7.0f;

		bool IsOver = false;
		Camera CurrentCamera;

		/// <summary>
		/// Seconds left before the open panel closes itself; set by Open and OpenStart, and reset
		/// to StandTimeButtonClick by ResetTimer, OnMenuLoaded and touches inside OverEndZone.
		/// </summary>
		float StandTimeCounter = 0;

		/// <summary>
		/// True from the start to the end of a click-click drag of an inventory item, and the
		/// countdown is frozen while it is set; item removal, scene load and destroy also clear it.
		/// </summary>
		bool isInventoryItemClickClick = false;


		advInventoryVisual_Base inventory;

		string _SceneName;

		/// <summary>
		/// Only the first tweener gets the finish callback, so its timing decides when the state is
		/// committed.
		/// </summary>
		List<UITweener> DockingEffects = new List<UITweener>();

		#region events
		public delegate void OpenStartHandler();
		/// <summary>
		/// These events are static, so every subscriber hears every pane.
		/// </summary>
		public static event OpenStartHandler OnOpenStart;

		public delegate void CloseStartHandler();
		public static event CloseStartHandler OnCloseStart;

		public delegate void EndAnimHandler(bool isOpened);
		public static event EndAnimHandler OnEndAnim;

		#endregion

		#region variables
		private const string STATE_VAR = "advDockingPane_state";
		private const string LOCK_VAR = "advDockingPane_lock";

		/// <summary>
		/// Always false while the gamepad is enabled, whatever was saved; otherwise it is the saved
		/// value, or LockDefault before anything has been saved.
		/// </summary>
		public bool Locked
		{
			get 
			{
				if(PRIRATIX.SingletonMB<PRIRATIX.GamepadManager>.Instance.IsGamepadEnabled ) return false;

				if(PRIRATIX.Profile.IsLocalVarExist(advDockingPane.LOCK_VAR, SceneName) ) 
					return PRIRATIX.Profile.LoadLocalVar<bool>( advDockingPane.LOCK_VAR, SceneName);
				return LockDefault;
			}

			set 
			{
				PRIRATIX.Profile.SaveLocalVar<bool>( advDockingPane.LOCK_VAR, value, SceneName);
			}
		}



		/// <summary>
		/// Saved as an int and read back as Closed when absent; Opening and Closing are saved too,
		/// so RunEffectsFinishActions turns them into Opened or Closed before a menu unloads or the
		/// pane is destroyed.
		/// </summary>
		public States State
		{
			get 
			{
				if(PRIRATIX.Profile.IsLocalVarExist(advDockingPane.STATE_VAR, SceneName) ) 
					return (States)PRIRATIX.Profile.LoadLocalVar<int>( advDockingPane.STATE_VAR, SceneName);
				return States.Closed;
			}

			set 
			{
				int iValue = (int)value;
				PRIRATIX.Profile.SaveLocalVar<int>(  advDockingPane.STATE_VAR, iValue, SceneName);
			}
		}

		#endregion


		#region mono
		void Start()
		{
			if(ButtonToOpen != null)
			{
				// Points every onClick delegate of ButtonToOpen at this pane, so the bound method
				// runs on this instance.
				foreach(EventDelegate eventDelegate in ButtonToOpen.onClick)
				{
					eventDelegate.target = this;
				}
			}

			DockingEffects.AddRange(GetComponents<UITweener>());
			if( DockingEffects.Count <= 0)
			{
				Debug.LogError("advDockingPane: Effects(UITweener) not found!");
			}
			else
			{
				DockingEffects[0].AddOnFinished( new EventDelegate.Callback(OnEffectFinished));
			}


			// Pausing disables the component, which stops Update and so freezes the countdown.
			PRIRATIX.gzApplication.OnGamePaused += OnGamePaused;
			OnStart();
		}




		/// <summary>
		/// Runs from Start and again on every MenuLoaded, bringing the lock toggle, the arrow and
		/// OnEndAnim listeners in line with the saved state.
		/// </summary>
		void OnStart()
		{
			if(ButtonToLock != null)
			{
				ButtonToLock.value = Locked;
			}

			// A locked pane replays its open animation from Closed; OpenStart leaves State as
			// Opening, so curState below is Opening and neither the Closed nor the Opened branch
			// runs.
			if( Locked)
			{
				State = advDockingPane.States.Closed;
				OpenStart(1f);
			}

			inventory = gameObject.GetComponent<advInventoryVisual_Base>();
			advDockingPane.States curState = State;
			if( curState == advDockingPane.States.Closed)
			{
				if( inventory)
				{
					inventory.UpdateNextPrev(false, false);
				}
			}


			advDockingPaneArrow arrow = gameObject.GetComponentInChildren<advDockingPaneArrow>();
			if( arrow)
			{
				if( curState == advDockingPane.States.Closed)
				{
					arrow.CloseStart();
				}
				else if( curState == advDockingPane.States.Opened)
				{
					arrow.OpenStart();
				}
			}


			if( OnEndAnim != null)
			{
				if( curState == advDockingPane.States.Closed)
				{
					OnEndAnim(false);
				}
				if( curState == advDockingPane.States.Opened)
				{
					OnEndAnim(true);
				}
			}
		}




		/// <summary>
		/// OnStart is subscribed before OnMenuLoaded, so on a menu load it runs first.
		/// </summary>
		void Awake()
		{
			PRIRATIX.SceneManager.OnSceneLoad += OnSceneLoad;

			MenuComparer.OnMenuStartLoad += RunEffectsFinishActions;
			MenuComparer.OnMenuLoaded += OnStart;
			MenuComparer.OnMenuLoaded += OnMenuLoaded;
		}



		/// <summary>
		/// Pending finish callbacks run before unsubscribing, so a pane destroyed mid-animation
		/// saves Opened or Closed rather than a transitional state.
		/// </summary>
		void OnDestroy()
		{
			isInventoryItemClickClick = false;

			PRIRATIX.gzApplication.OnGamePaused -= OnGamePaused;

			RunEffectsFinishActions();

			PRIRATIX.SceneManager.OnSceneLoad -= OnSceneLoad;

			MenuComparer.OnMenuStartLoad -= RunEffectsFinishActions;
			MenuComparer.OnMenuLoaded -= OnStart;
			MenuComparer.OnMenuLoaded -= OnMenuLoaded;
		}


		void OnEnable()
		{
			PRIRATIX.DragableObject.OnDragStartBroadcast += DragStartHandler;
			PRIRATIX.DragableObject.OnDragEndBroadcast += DragEndHandler;

			advInventoryManager._OnItemRemoved += OnItemRemove;
		}

		void OnDisable()
		{
			PRIRATIX.DragableObject.OnDragStartBroadcast -= DragStartHandler;
			PRIRATIX.DragableObject.OnDragEndBroadcast -= DragEndHandler;

			advInventoryManager._OnItemRemoved -= OnItemRemove;
		}



		/// <summary>
		/// Makes the tweeners match the saved state: Opened plays forward with the full button
		/// stand time, Closed plays in reverse, and the transitional states are left alone. It is
		/// skipped when locked because OnStart has already started the open animation.
		/// </summary>
		void OnMenuLoaded()
		{
			if( DockingEffects == null)
				return;
			if( Locked)
				return;

			foreach(UITweener effect in DockingEffects)
			{
				if( State == States.Opened)
				{
					effect.PlayForward();
					StandTimeCounter = StandTimeButtonClick;
				}
				else if( State == States.Closed)
				{
					effect.PlayReverse();
				}
			}
		}



		void OnItemRemove(advInventoryItem item)
		{
			if( item != null)
			{
				isInventoryItemClickClick = false;
			}
		}


		/// <summary>
		/// Only click-click drags of objects carrying advInventoryItemVisual open the panel and
		/// freeze the countdown.
		/// </summary>
		void DragStartHandler(PRIRATIX.DragableObject obj)
		{
			if( obj && obj.IsClickClick)
			{
				advInventoryItemVisual iv = obj.GetComponent<advInventoryItemVisual>();
				if( iv != null)
				{
					isInventoryItemClickClick = true;
					Open( StandTimeButtonClick);
				}

			}
		}


		void DragEndHandler(PRIRATIX.DragableObject obj)
		{
			if( obj != null && obj.IsClickClick)
			{
				advInventoryItemVisual iv = obj.GetComponent<advInventoryItemVisual>();
				if( iv != null)
				{
					isInventoryItemClickClick = false;
				}
			}
		}




		void OnSceneLoad (PRIRATIX.RootObject root)
		{
			isInventoryItemClickClick = false;
		}



		/// <summary>
		/// In Opening or Closing, runs each tweener's onFinished delegates and so commits the
		/// state, then rewinds every tweener. State is checked again for each tweener; with two
		/// tweeners in Closing, the first one's callbacks set Closed, so the second one's callbacks
		/// are skipped.
		/// </summary>
		void RunEffectsFinishActions()
		{
			if( DockingEffects != null)
			{
				foreach(UITweener effect in DockingEffects)
				{
					if( State == States.Closing || State == States.Opening)
					{
						foreach( EventDelegate t in effect.onFinished)
						{
							t.Execute();
						}
					}
					effect.ResetToBeginning();
				}
			}
		}

		void OnGamePaused(bool bPause)
		{
			this.enabled = !bPause;
		}


		#endregion


		#region public
		/// <summary>
		/// Acts only from a settled state; clicks during Opening or Closing, or while the lock
		/// toggle is on, do nothing.
		/// </summary>
		public void OpenOrClose()
		{
			if( State == States.Opened && ButtonToLock.value == false)
			{
				CloseStart();
			}
			else if( State == States.Closed && ButtonToLock.value == false)
			{
				OpenStart(StandTimeButtonClick);
			}
		}


		public void LockOrUnlock()
		{
			if(ButtonToLock != null)
			{
				Locked = ButtonToLock.value;
			}
		}


		/// <summary>
		/// Open the specified standIime.
		/// </summary>
		/// <param name="standIime">время в секундах, в течение которого панель остаётся открытой</param>
		public float Open(float standIime)
		{
			float delay = 0;
			StandTimeCounter = standIime;
			if( State != States.Opened)
			{
				delay = OpenStart(standIime);
			}
			return delay;
		}

		/// <summary>
		/// Clears the saved lock first, then starts closing unless the panel is already Closed; a
		/// Closing pane restarts its reverse play.
		/// </summary>
		public void Close()
		{
			Locked = false;
			if( State != States.Closed)
			{
				CloseStart();
			}
		}
		#endregion

		#region effects
		/// <summary>
		/// Returns the longest tweener duration; with tweeners of 0.3 and 0.5 seconds it returns
		/// 0.5.
		/// </summary>
		float OpenStart(float time)
		{
			float delay = 0;
			State = States.Opening;
			StandTimeCounter = time;
			if( DockingEffects != null)
			{
				foreach(UITweener effect in DockingEffects)
				{

					effect.PlayForward();
					delay = Mathf.Max(delay, effect.duration);
				}
			}
			if( OnOpenStart != null)
			{
				OnOpenStart();
			}
			return delay;
		}

		void CloseStart()
		{
			State = States.Closing;
			if( DockingEffects != null)
			{
				foreach(UITweener effect in DockingEffects)
				{
					effect.PlayReverse();
				}
			}

			if( OnCloseStart != null)
			{
				OnCloseStart();
			}
		}



		/// <summary>
		/// Commits the state that was in progress, refreshing items after opening or the next/prev
		/// controls after closing, then tells OnEndAnim listeners which way the animation ended.
		/// </summary>
		void OnEffectFinished()
		{
			if( State == States.Opening)
			{
				State = States.Opened;

				if( inventory)
				{
					inventory.UpdateItems();
				}
				if( OnEndAnim != null)
				{
					OnEndAnim(true);
				}
			}
			else
			if( State == States.Closing)
			{
				State = States.Closed;
				if( inventory)
				{
					inventory.UpdateNextPrev(false, false);
				}
				if( OnEndAnim != null)
				{
					OnEndAnim(false);
				}
			}
		}
		#endregion

		#region zone over events

		/// <summary>
		/// Opens with the short hover stand time and returns whether an opening was started.
		/// </summary>
		bool OnZoneOver()
		{
			if( State != States.Opened)
			{
				OpenStart(StandTimeZoneOver);
				return true;
			}
			return false;
		}

		public void ResetTimer()
		{
			if( State == States.Opened)
			{
				StandTimeCounter = StandTimeButtonClick;
			}
		}
		#endregion

		/// <summary>
		/// Finds the camera lazily; while Opened, touch 0 is converted to world space and tested
		/// against OverEndZone.
		/// </summary>
		void Update()
		{
			if( OverEndZone != null)
			{
				if( CurrentCamera == null)
				{
					CurrentCamera = PRIRATIX.GestureManager.FindObjectCamera( gameObject);
				}
				if( CurrentCamera != null)
				{
					if( State == States.Opened)
					{
						bool isInEndZone = false;

						if(PRIRATIX.gzInputManager.GetTouchCount () > 0)
						{

							isInEndZone = OverEndZone.OverlapPoint( CurrentCamera.ScreenToWorldPoint( PRIRATIX.gzInputManager.GetTouch(0).position));

						}

						if( isInEndZone)
						{

							StandTimeCounter = StandTimeButtonClick;
						}
					}
				}
			}
			// The countdown runs only while the panel is Opened and no lock, hover or item drag
			// holds it open.
			if( !IsOver && !Locked && State == States.Opened && !isInventoryItemClickClick)
			{
				StandTimeCounter -= Time.deltaTime;
				if( StandTimeCounter <= 0)
				{
					CloseStart();
				}
			}

		}



		/// <summary>
		/// Values are saved as ints (Unknown 0 through Opening 4), so reordering them changes the
		/// meaning of saved data.
		/// </summary>
		public enum States
		{
			Unknown,
			Closed,
			Closing,
			Opened,
			Opening
		}

	}
}
