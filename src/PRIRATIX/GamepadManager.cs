/*
 * Connects Rewired input to the game. At Awake it picks Rewired player 0, attaches each joystick
 * Rewired lists to that player, and sends the player's just-pressed, just-released and axis-active
 * events into three static per-action delegate tables that other components fill through the
 * static Add/Remove methods. Dispatch runs only while gzInputManager reports the gamepad active,
 * and button dispatch also waits while the click-lock counter is positive. Update counts that
 * counter down and marks the gamepad active when a button is held while gameplay is unlocked. Lock
 * and activation requests from gzInputManager go through SetGamepadActive, which broadcasts
 * OnActivate to UI objects. The tables and counter are static, so they can be filled before any
 * instance is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Rewired;

namespace PRIRATIX
{
	public class GamepadManager : SingletonMB<GamepadManager>
	{
		#region Rewired start

		/// <summary>
		/// Null when the last SelectPlayer lookup returned null; TryActivate and GetJoystickMap
		/// then do nothing.
		/// </summary>
		private Player _currentPlayer = null;
		public Player CurrentPlayer { get { return _currentPlayer; } }

		// The icon list and its prefabs are scene content: the one the loaded scenes hold is taken when asked.
		private GamepadIconsList _iconsList = null;
		public GamepadIconsList IconsList{get { if (_iconsList == null) _iconsList = FindObjectOfType<GamepadIconsList>(); return _iconsList; }}
		
		// Use this for initialization
		void Awake ()
		{
			// Takes the first Rewired player. Stays inactive (OnEnable does not subscribe to the
			// input manager events, Update does not run) unless the application enables the gamepad.
			SelectPlayer (0);
			gameObject.SetActive(gzApplication.IsGamepadEnabled());
		}
		
		void OnEnable()
		{
			// Each += is matched by a -= in OnDisable, so repeated enable/disable cycles do not
			// stack handlers.
			gzInputManager.OnGamepadLock += HandleOnGamepadLock;
			gzInputManager.OnGamepadActivated += HandleOnGamepadActivated;
		}
		
		void OnDisable()
		{
			gzInputManager.OnGamepadLock -= HandleOnGamepadLock;
			gzInputManager.OnGamepadActivated -= HandleOnGamepadActivated;
		}
		
		private void InitializePlayer (Player player)
		{
			if (player != null)
			{
				List<Rewired.Joystick> joySticks = new List<Rewired.Joystick> ();
				
				joySticks.AddRange(ReInput.controllers.Joysticks);
	            
				foreach (var ctrl in joySticks)
				{
					Debug.Log("Joystick founded: " + ctrl.name+" ("+ctrl.hardwareName+").");
					// The true argument asks Rewired to take the joystick away from any other
					// player, so only this player reads it.
					player.controllers.AddController (ctrl, true);
				}

				// The player's button and axis events reach the per-action dispatchers below.
				player.RemoveInputEventDelegate (ButtonPress);
				player.RemoveInputEventDelegate (ButtonRelease);
				player.RemoveInputEventDelegate (AxisActive);
				// The removals come first so that selecting the same player again leaves one
				// registration per dispatcher; two would run every handler twice per event.
				player.AddInputEventDelegate (ButtonPress, UpdateLoopType.Update, InputActionEventType.ButtonJustPressed);
				player.AddInputEventDelegate (ButtonRelease, UpdateLoopType.Update, InputActionEventType.ButtonJustReleased);
				player.AddInputEventDelegate (AxisActive, UpdateLoopType.Update, InputActionEventType.AxisActive);
			}
		}

		/// <summary>
		/// The field is replaced even when the lookup fails, leaving it null and returning false.
		/// </summary>
		public bool SelectPlayer (int playerId)
		{
			_currentPlayer = ReInput.players.GetPlayer (playerId);
			InitializePlayer (_currentPlayer);
			return _currentPlayer != null ? true : false;
		}

		public bool SelectPlayer (string playerName)
		{
			_currentPlayer = ReInput.players.GetPlayer (playerName);
			InitializePlayer (_currentPlayer);
			return _currentPlayer != null ? true : false;
		}

		/// <summary>
		/// Layouts map one-to-one onto Rewired players: the id or name goes straight to
		/// SelectPlayer.
		/// </summary>
		public bool SelectLayout (int layoutId)
		{
			return SelectPlayer (layoutId);
		}

		public bool SelectLayout (string layoutName)
		{
			return SelectPlayer (layoutName);
		}

		/// <summary>
		/// Searches only action category 0 and returns the first exact, case-sensitive name match,
		/// or null.
		/// </summary>
		public Rewired.InputAction GetActionByName (string actionName)
		{
			Rewired.InputAction action = null;
			foreach (Rewired.InputAction _action in ReInput.mapping.ActionsInCategory (0)) {
				if (_action.name == actionName) {
					action = _action;
					break;
				}
			}
			
			return action;
		}

		public Rewired.ControllerMap GetJoystickMap ()
		{
			Rewired.ControllerMap jcm = null;
			
			if (CurrentPlayer != null)
			{
				jcm = CurrentPlayer.controllers.maps.GetFirstMapInCategory (Rewired.ControllerType.Joystick, 0, 0);
			}

			return jcm;
		}

		/// <summary>
		/// Scans every element map, and the last one bound to the action wins: with bindings A then
		/// X the result is X's name. Returns an empty string for an empty name, a missing map or
		/// action, or no binding.
		/// </summary>
		public string GetButtonByAction (string actionName)
		{
			string result = string.Empty;
			
			if (actionName != string.Empty)
			{
				Rewired.ControllerMap jcm 		= GetJoystickMap ();
				Rewired.InputAction action		= GetActionByName (actionName);

				if (jcm != null && action != null)
				{
					foreach (Rewired.ActionElementMap map in jcm.AllMaps)
					{
						if (map.actionId != action.id)
							continue;
						
						result = map.elementIdentifierName;
					}
				}
			}
			
			return result;
		}
		#endregion Rewired end

		#region Gamepad start

		/// <value>
		/// Readonly property.
		/// </value>
		public bool IsGamepadEnabled
		{
			// Requires both the application setting and gzInputManager's current active flag.
			get
			{
				return gzApplication.IsGamepadEnabled() && gzInputManager.IsGamepadActive;
			}
		}


		// Блокировка. Запрещено активировать геймпад

		private bool _isLock = false;
		public bool IsLock
		{
			get { return _isLock; }
			// Setting true broadcasts a deactivation every time, even when already locked; setting
			// false only clears the flag and does not reactivate.
			set
			{
				_isLock = value;
				if(_isLock)
					SetGamepadActive(false);
			}
		}

		// Обработка блокировки геймпада
		private void HandleOnGamepadLock(bool bLock)
		{
			IsLock = bLock;
		}

		// Запрос на (де)активацию
		private void HandleOnGamepadActivated(bool bActive)
		{
			SetGamepadActive(bActive);
		}

		// Подтверждение (де)активации
		public delegate void ActivateHandler(bool bActive);
		public static event ActivateHandler OnActivate;
		/// <summary>
		/// Only broadcasts; it does not change gzInputManager.IsGamepadActive, which is the flag
		/// that gates dispatch.
		/// </summary>
		public void SetGamepadActive(bool bActive)
		{
			// Событие активации (подтверждение)
			if(OnActivate != null) OnActivate(bActive);
			
			Debug.Log("GamepadActivated = " + bActive);
		}

		// Запрос к геймпаду (активация геймпада по нажатию кнопки)
		public bool TryActivate() // см. Update()
		{
			// Reports whether any button was pressed while gameplay is unlocked.
			bool bFind = false;
			
			if(CurrentPlayer != null)
			{
				// Геймплей разрешён
				if(SingletonMB<GameManager>.Instance.LockGameplay == false)
				{
					// GetAnyButton stays true while a button is held, so Update keeps setting the
					// active flag for every frame it is down.
					if(CurrentPlayer.GetAnyButton())
						bFind = true;
				}
			}
			
			return bFind;
		}

		/// <summary>
		/// Runs only while this object is active, so the click-lock countdown pauses while the
		/// gamepad is disabled.
		/// </summary>
		void Update()
		{
			// Проверка активации
			if(TryActivate()) gzInputManager.IsGamepadActive = true;
			
			// При нажатии контроля мышью разрешаем нажатие
			if(_clickLockCounter > 0) _clickLockCounter--;
		}

		#endregion Gamepad end

		#region Input delegates
		
		public delegate void ActionDelegate(InputActionEventData obj);

		public class ActionsDelegates
		{
			public List<ActionDelegate> Delegates = new List<ActionDelegate>();
		}
		
		/// <summary>
		/// Keyed by Rewired action name. An entry is created on the first add and kept after its
		/// list empties, so later adds reuse it.
		/// </summary>
		private static Dictionary<string, ActionsDelegates> PressDelegates = new Dictionary<string, ActionsDelegates>();
		private static Dictionary<string, ActionsDelegates> ReleaseDelegates = new Dictionary<string, ActionsDelegates>();
		private static Dictionary<string, ActionsDelegates> AxisDelegates = new Dictionary<string, ActionsDelegates>();
		
		/// <summary>
		/// Actions with no entry in the table are ignored.
		/// </summary>
		private void ButtonPress(InputActionEventData obj)
		{
			// Проверка активации геймпада
			if(gzInputManager.IsGamepadActive == false) return;

			// Запрет нажатия (с задержкой)
			if(_clickLockCounter > 0) return;

			ActionsDelegates dlgGroup = null;
			if (PressDelegates.TryGetValue(obj.actionName, out dlgGroup))
			{
				foreach (ActionDelegate dlg in dlgGroup.Delegates.ToArray())
				{
					// Iterates a copy, so a handler may add or remove a press delegate during
					// dispatch.
					dlg(obj);
				}
			}
		}
		
		private void ButtonRelease(InputActionEventData obj)
		{
			// Проверка активации геймпада
			if(gzInputManager.IsGamepadActive == false) return;

			// Запрет нажатия (с задержкой)
			if(_clickLockCounter > 0) return;

			ActionsDelegates dlgGroup = null;
			if (ReleaseDelegates.TryGetValue(obj.actionName, out dlgGroup))
			{
				foreach (ActionDelegate dlg in dlgGroup.Delegates.ToArray())
				{
					dlg(obj);
				}
			}
		}

		/// <summary>
		/// Axis events ignore the click lock, so sliders keep moving during the block.
		/// </summary>
		private void AxisActive(InputActionEventData obj)
		{
			// Проверка активации геймпада
			if(gzInputManager.IsGamepadActive == false) return;

			ActionsDelegates dlgGroup = null;
			if (AxisDelegates.TryGetValue(obj.actionName, out dlgGroup))
			{
				foreach (ActionDelegate dlg in dlgGroup.Delegates.ToArray())
				{
					dlg(obj);
				}
			}
		}
		
		/// <summary>
		/// A second add of an equal delegate is refused with an error log, so each handler runs at
		/// most once per event. Delegates compare by target and method, so two component instances
		/// using the same method stay distinct.
		/// </summary>
		public static void AddInputEventDelegate_ButtonPress(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;
			if (!PressDelegates.TryGetValue(actionName, out dlgGroup))
			{
				dlgGroup = new ActionsDelegates();
				PressDelegates.Add(actionName, dlgGroup);
			}
			
			if (!dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Add(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: try add delegate twice for action " +actionName+ "!");
			}
		}
		
		/// <summary>
		/// Logs an error when the action has no entry or the delegate is not in it; the entry
		/// itself stays.
		/// </summary>
		public static void RemoveInputEventDelegate_ButtonPress(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;
			if (!PressDelegates.TryGetValue(actionName, out dlgGroup))
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
			else if (dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Remove(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
		}
		
		public static void AddInputEventDelegate_ButtonRelease(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;
			if (!ReleaseDelegates.TryGetValue(actionName, out dlgGroup))
			{
				dlgGroup = new ActionsDelegates();
				ReleaseDelegates.Add(actionName, dlgGroup);
			}
			
			if (!dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Add(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: try add delegate twice for action " +actionName+ "!");
			}
		}
		
		public static void RemoveInputEventDelegate_ButtonRelease(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;
			if (!ReleaseDelegates.TryGetValue(actionName, out dlgGroup))
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
			else if (dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Remove(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
		}

		public static void AddInputEventDelegate_AxisActive(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;
			
			if (!AxisDelegates.TryGetValue(actionName, out dlgGroup))
			{
				dlgGroup = new ActionsDelegates();
				AxisDelegates.Add(actionName, dlgGroup);
			}
			
			if (!dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Add(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: try add delegate twice for action " +actionName+ "!");
			}
		}
		
		public static void RemoveInputEventDelegate_AxisActive(string actionName, ActionDelegate dlg)
		{
			ActionsDelegates dlgGroup = null;

			if (!AxisDelegates.TryGetValue(actionName, out dlgGroup))
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
			else if (dlgGroup.Delegates.Contains(dlg))
			{
				dlgGroup.Delegates.Remove(dlg);
			}
			else
			{
				Debug.LogError("GamepadManager:: delegate to remove not found for action " +actionName+ "!");
			}
		}

		/// <summary>
		/// Updates left during which button press and release dispatch is dropped.
		/// </summary>
		private static int _clickLockCounter = 0;
		/// <summary>
		/// Setting true starts a block only when none is running, so a counter at 3 stays 3 rather
		/// than being extended. A fresh block counts 5→0 over five Updates. Setting false ends it
		/// at once.
		/// </summary>
		public static bool IsLockClick
		{
			get { return _clickLockCounter > 0; }
			set
			{
				if(value)
				{
					// На 5 кадров Update-a блокируем ввод
					if(_clickLockCounter <= 0)
						_clickLockCounter = 5;
				}
				else
				{
					_clickLockCounter = 0;
				}
			}
		}

		#endregion Input delegates

	}
}
