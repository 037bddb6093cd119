/*
 * Chooses which Cursor is shown and how it is shown: either as a hardware cursor through
 * UnityEngine.Cursor, or drawn in OnGUI at the gzInputManager pointer. The current cursor, the
 * hide references and the gamepad flag are static, so every instance shares them. Hardware mode is
 * stored as a global profile variable. Changing hardware mode or the gamepad flag calls
 * ResetCursor, which reloads the default or gamepad cursor from CursorsManager. SetCursor is
 * refused while any GameObject is hiding the cursor or gameplay is locked without a pause, and an
 * optional timer sets IsHided once the pointer stays still.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class PlayerCursor : SingletonMB<PlayerCursor>
	{
		protected static Cursor _cursor = null;
		public Cursor Cursor
		{
			set 
			{
				_cursor = value;
				// The setter applies the hardware texture only in hardware mode with the gamepad
				// cursor off.
				if (HardwareCursor && !_gamepadCursor)
					UnityEngine.Cursor.SetCursor(_cursor ? _cursor.HardwareCursorTexture : null, Vector2.zero, CursorMode.Auto);
			}
			get { return _cursor; }
		}

		[System.NonSerialized]
		public static bool IsHided = false;
		protected static RefObjects RefHide = new RefObjects();

	    private class HideTimer
	    {
	        public Vector3 prevMousePosition;
	        public float startTimer;
	        public float timer;
	        public HideTimer(Vector3 prevMouse, float t) 
	        {
	            prevMousePosition = prevMouse;
	            timer = t;
	            startTimer = t;
	        }
	    }
	    private HideTimer SettedHideTimer;

	    public static bool _gamepadCursor = false;

	    /// <summary>
	    /// Returns true when at least one hide reference is registered, or when gameplay is locked
	    /// while the game is not paused.
	    /// </summary>
	    private static bool CheckHide()
	    {
	        bool b = false;

	        if (RefHide != null)
	        {
	            b = RefHide.Count() > 0;
	        }

	        b = b || (SingletonMB<GameManager>.Instance.LockGameplay && !gzApplication.IsPaused);

	        return b;
	    }
		/// <summary>
		/// SetVisible(false, go) registers go as a hider and SetVisible(true, go) removes it. The
		/// cursor counts as hidden while any hider remains.
		/// </summary>
		public static void SetVisible(bool bVisible, GameObject go)
		{
			if (RefHide != null)
			{
				if (!bVisible)
				{
					RefHide.Add(go);
				}
				else
				{
					RefHide.Remove(go);
				}
			}
		}

	    public delegate void HideCursorHandler(bool bHide);
	    public static event HideCursorHandler OnCursorHide;

		private const string HARDWARE_CURSOR_VAR = "hw_cursor_value";
		public static bool HardwareCursor 
		{
			get
			{
				bool b = false;
				// The value is false until the variable has been saved.
				if (Profile.IsGlobalVarExist(HARDWARE_CURSOR_VAR, true))
				{
					b = Profile.LoadGlobalVar<bool>(HARDWARE_CURSOR_VAR, true); 
				}
				return b;
			}
			set 
			{
				// The value is saved and the cursor reset only when the setting actually changes.
				if (HardwareCursor != value)
				{
					Profile.SaveGlobalVar<bool>(HARDWARE_CURSOR_VAR, value, true); 
					ResetCursor();
				}
			}
		}

		public static bool GamepadCursor
		{
			get { return _gamepadCursor; }
			set
			{
				if (_gamepadCursor != value)
				{
					_gamepadCursor = value;
					ResetCursor();
				}
			}
		}

		public void SetCursor(Cursor cursor)
		{
	        if (CheckHide()) return;

			_cursor = cursor;
			
			if (HardwareCursor)
				UnityEngine.Cursor.SetCursor(_cursor ? _cursor.HardwareCursorTexture : null, Vector2.zero, CursorMode.Auto);
		}

		public void SetCursor(string cursorName)
		{
	        if (CheckHide()) return;

			SetCursor(CursorsManager.GetCursor(cursorName));
		}

		public static void ResetCursor()
		{
			// _cursor becomes null when CursorsManager has no cursor with the configured name.
			_cursor = _gamepadCursor ? CursorsManager.GetGamepadCursor() : CursorsManager.GetDefaultCursor();
			// The OS cursor is shown only for hardware mode with the gamepad off. Otherwise it is
			// hidden and cleared, and OnGUI draws the cursor when hardware mode is off.
			if (HardwareCursor && !_gamepadCursor)
			{
				UnityEngine.Cursor.visible = true;
				UnityEngine.Cursor.SetCursor(_cursor ? _cursor.HardwareCursorTexture : null, Vector2.zero, CursorMode.Auto);
			}
			else
			{
				UnityEngine.Cursor.visible = false;
				UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			}
		}

	    public void SetHideTimer(float t)
	    {
	        // Zero turns the timer off and unhides the cursor. Any other value starts a countdown
	        // from the current pointer position.
	        if (t == 0) 
	        { 
	            SettedHideTimer = null;
	            IsHided = false;
	        }
	        else 
	        { 
	            SettedHideTimer = new HideTimer(gzInputManager.GetMousePosition(), t); 
	        }  
	    }

	    void Update()
	    {
	        CheckHideTimer();
	    }

	    // In software mode the current cursor is drawn at the pointer while it is not hidden.
	    void OnGUI()
	    {
	        if (!HardwareCursor && !IsHided && !CheckHide() && _cursor != null)
	            _cursor.Draw(gzInputManager.GetMousePosition());
	    }

	    private void CheckHideTimer()
	    {
	        if (SettedHideTimer != null)
	        {
	            Vector3 v = gzInputManager.GetMousePosition();
	            // Any pointer movement restarts the countdown and unhides a hidden cursor.
	            if (v != SettedHideTimer.prevMousePosition)
	            {
	                SettedHideTimer.prevMousePosition = v;
	                SettedHideTimer.timer = SettedHideTimer.startTimer;
	                if (IsHided)
	                {
	                    IsHided = false;
	                    if (OnCursorHide != null) OnCursorHide(false);
	                }
	            }
	            else
	            { 
	                // With t = 3, the cursor hides after three seconds without movement, and
	                // OnCursorHide(true) is raised once until the pointer moves again.
	                if (SettedHideTimer.timer > 0) SettedHideTimer.timer -= Time.deltaTime;
	                if ( (SettedHideTimer.timer <= 0) && !IsHided)
	                {
	                    IsHided = true;
	                    if (OnCursorHide != null) OnCursorHide(true);
	                }
	            }
	        }
	    }

	}
}
