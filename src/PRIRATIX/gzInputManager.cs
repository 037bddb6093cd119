/*
 * Tracks whether the mouse or the gamepad is the active input and relays touch gestures. The two
 * static flags are kept opposite: each setter fires its own event and then sets the other flag,
 * which fires the other event. Update hands control back to the mouse once it moves far enough.
 * GetMousePosition returns a stored position while the gamepad is active. The touch and pinch
 * methods only pass their arguments to subscribers of the singleton's instance events, and
 * LockMouse and LockGamepad only broadcast.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class gzInputManager : SingletonMB<gzInputManager>
    {
        public delegate void ActivateHandler(bool bActive);
        public static event ActivateHandler OnMouseActivated;
        public static event ActivateHandler OnGamepadActivated;

        public delegate void LockHandler(bool bLock);
        public static event LockHandler OnMouseLock;
        public static event LockHandler OnGamepadLock;

        /// <summary>
        /// While true, IsGamepadActive ignores every change, which also blocks switches requested
        /// through IsMouseActive.
        /// </summary>
        public static bool LockChangeState = false;
        private static bool _isMouseActive = true;
        private static bool _isGamepadActive = false;
        public static bool IsMouseActive
        {
            get { return _isMouseActive; }
            set
            {
                if (_isMouseActive != value)
                {
                    _isMouseActive = value;
                    // Remembers where the pointer was when the mouse gave way, for the distance
                    // check in Update.
                    if (!_isMouseActive)
                    {
                        MousePos_MouseDeactivated = Input.mousePosition;
                    }
                    if (OnMouseActivated!= null) OnMouseActivated(_isMouseActive);
                    // Trace for false: the mouse flag clears and fires, IsGamepadActive becomes
                    // true and fires, and its own call back here finds no change and stops. If the
                    // gamepad switch is blocked, both flags end up false.
                    IsGamepadActive = !_isMouseActive;
                }
            }
        }
        public static bool IsGamepadActive
        {
            get { return _isGamepadActive; }
            set
            {
                // Blocked while LockChangeState is set or the GestureManager reports a captured
                // gesture; the flag stays as it was and no event fires.
                if (LockChangeState || SingletonMB<GestureManager>.Instance && SingletonMB<GestureManager>.Instance.GetCapturedCount() > 0)
                {
                    return;
                }
                if (_isGamepadActive != value)
                {
                    _isGamepadActive = value;
                    if (OnGamepadActivated != null) OnGamepadActivated(_isGamepadActive);
                    // Setting the mouse flag here only calls back into this setter with the
                    // current value, which ends the chain.
                    IsMouseActive = !_isGamepadActive;
                }
            }
        }

        public static Vector3 MousePos_MouseDeactivated = new Vector3(0, 0, 0);
        /// <summary>
        /// Returned by GetMousePosition while the mouse is inactive; only SetMousePosition changes
        /// it.
        /// </summary>
        private static Vector3 MousePosition = new Vector3(640f, 360f, 0f);
        /// <summary>
        /// Pixels of pointer movement, measured in Update from MousePos_MouseDeactivated.
        /// </summary>
        public const float MouseActivateTreshold = 10f;

        void Start()
        {
        }

        void Update()
        {
            // The mouse takes over again once it moves farther than the threshold from where it
            // gave way to the gamepad.
            if (!_isMouseActive && (Input.mousePosition - MousePos_MouseDeactivated).magnitude > MouseActivateTreshold)
                IsMouseActive = true;
        }

        /// <summary>
        /// Returns the stored value, so a caller can assign it and use it in one expression.
        /// </summary>
        public static Vector3 SetMousePosition(Vector3 pos)
        {
            return MousePosition = pos;
        }

        public static Vector3 GetMousePosition()
        {
            // In gamepad mode this reports the stored position instead of the real pointer.
            return !_isMouseActive ? MousePosition : Input.mousePosition;
        }

        public static bool IsTouchSupported()
        {
            return Input.touchSupported;
        }

        public static int GetTouchCount()
        {
            return Input.touchCount;
        }
        public static Touch GetTouch(int touchIndex)
        {
            return Input.GetTouch(touchIndex);
        }

        /// <summary>
        /// Only raises OnMouseLock; this class keeps no lock state.
        /// </summary>
        public static void LockMouse(bool bLock)
        {
            if (OnMouseLock != null)
            {
                OnMouseLock(bLock);
            }
        }
        public static void LockGamepad(bool bLock)
        {
            if (OnGamepadLock != null)
            {
                OnGamepadLock(bLock);
            }
        }


        /// <summary>
        /// Unlike the static events above, the gesture events are per instance, so subscribers go
        /// through the singleton. Each raiser calls its event only when there are subscribers; with
        /// none, the call does nothing.
        /// </summary>
        public delegate void TouchHandler(Vector2 startPos, Vector2 pos, int fingerIndex);
        public event TouchHandler OnSimpleTouch;
        public void SimpleTouch(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnSimpleTouch != null)
            {
                OnSimpleTouch(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnTouchUp;
        public void TouchUp(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnTouchUp != null)
            {
                OnTouchUp(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnTouchMoveStart;
        public void TouchMoveStart(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnTouchMoveStart != null)
            {
                OnTouchMoveStart(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnTouchMove;
        public void TouchMove(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnTouchMove != null)
            {
                OnTouchMove(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnTouchMoveEnd;
        public void TouchMoveEnd(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnTouchMoveEnd != null)
            {
                OnTouchMoveEnd(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnLongTouchStart;
        public void LongTouchStart(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnLongTouchStart != null)
            {
                OnLongTouchStart(startPos, pos, fingerIndex);
            }
        }

        public event TouchHandler OnLongTouchEnd;
        public void LongTouchEnd(Vector2 startPos, Vector2 pos, int fingerIndex)
        {
            if (OnLongTouchEnd != null)
            {
                OnLongTouchEnd(startPos, pos, fingerIndex);
            }
        }


        /// <summary>
        /// Two-finger gestures carry no finger index.
        /// </summary>
        public delegate void TouchHandler2(Vector2 startPos, Vector2 pos);
        public event TouchHandler2 OnTouchStart2Fingers;
        public void TouchStart2Fingers(Vector2 startPos, Vector2 pos)
        {
            if (OnTouchStart2Fingers != null)
            {
                OnTouchStart2Fingers(startPos, pos);
            }
        }

        public event TouchHandler2 OnTouchCancel2Fingers;
        public void TouchCancel2Fingers(Vector2 startPos, Vector2 pos)
        {
            if (OnTouchCancel2Fingers != null)
            {
                OnTouchCancel2Fingers(startPos, pos);
            }
        }

        /// <summary>
        /// Pinch in and pinch out also pass the pinch change, deltaPinch; PinchEnd uses the
        /// two-position handler.
        /// </summary>
        public delegate void PinchHandler(float deltaPinch, Vector2 startPos, Vector2 pos);
        public event PinchHandler OnPinchIn;
        public void PinchIn(float deltaPinch, Vector2 startPos, Vector2 pos)
        {
            if (OnPinchIn != null)
            {
                OnPinchIn(deltaPinch, startPos, pos);
            }
        }

        public event PinchHandler OnPinchOut;
        public void PinchOut(float deltaPinch, Vector2 startPos, Vector2 pos)
        {
            if (OnPinchOut != null)
            {
                OnPinchOut(deltaPinch, startPos, pos);
            }
        }

        public event TouchHandler2 OnPinchEnd;
        public void PinchEnd(Vector2 startPos, Vector2 pos)
        {
            if (OnPinchEnd != null)
            {
                OnPinchEnd(startPos, pos);
            }
        }
    }
}
