/*
 * Moves the gzInputManager pointer with four gamepad axis actions, and turns a click action into
 * touch press, drag and release calls; a separate action drops the selected inventory item at the
 * pointer. Start waits one frame and then registers every handler with GamepadManager. Each axis
 * event goes through OnCursorMoving, which sets IsMoving. Update compares that flag with the
 * previous frame to find where a movement starts and ends, and the time since the start ramps the
 * speed up from zero. The press, release and drop handlers do nothing while the gamepad is
 * disabled, while GamepadManager.IsLockClick is set, or while IsLocked is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Adv;

namespace PRIRATIX
{
    public class GamepadCursorController : SingletonMB<GamepadCursorController>
    {
        /// <summary>
        /// Speed in screen pixels per second at full axis deflection, before the start-up ramp is
        /// applied.
        /// </summary>
        private const float _defaultCursorSpeed = 1100.0f;
        /// <summary>
        /// Seconds the movement takes to reach full speed after it starts.
        /// </summary>
        private const float _defaultTimeInertionOnStart = 0.85f;

        private float _cursorSpeed = _defaultCursorSpeed;
        private float _timeInertionOnStart = _defaultTimeInertionOnStart;

        public float CursorSpeed
        {
            set { _cursorSpeed = value; }
            get { return _cursorSpeed; }
        }
        public float DefaultCursorSpeed
        {
            get { return _defaultCursorSpeed; }
        }
        public float TimeInertionOnStart
        {
            set { _timeInertionOnStart = value; }
            get { return _timeInertionOnStart; }
        }
        public float DefaultTimeInertionOnStart
        {
            get { return _defaultTimeInertionOnStart; }
        }

        [Tooltip("Имя экшена для перемещения курсора влево.")]
        public string MoveLeftActionName = "CursorMoveLeft";
        [Tooltip("Имя экшена для перемещения курсора вправо.")]
        public string MoveRightActionName = "CursorMoveRight";
        [Tooltip("Имя экшена для перемещения курсора вверх.")]
        public string MoveUpActionName = "CursorMoveUp";
        [Tooltip("Имя экшена для перемещения курсора вниз.")]
        public string MoveDownActionName = "CursorMoveDown";
        [Tooltip("Имя экшена для клика.")]
        public string ClickActionName = "CursorClick";
        [Tooltip("Имя экшена для отпускания итема на зону.")]
        public string DropItemActionName = "DropItem";

        public bool IsButton;

        /// <summary>
        /// IsPress is true between a click press and its release. IsDrag is true while a touch-move
        /// sequence is open. IsCanDragEnd becomes true once an Update has run after the last drag
        /// movement.
        /// </summary>
        private bool IsPress;
        private bool IsDrag;
        private bool IsCanDragEnd;

        /// <summary>
        /// IsMoving is set by each axis event and cleared at the end of Update. IsMovingPrev keeps
        /// the value from the previous frame.
        /// </summary>
        private bool IsMoving;
        private bool IsMovingPrev;

        private bool IsMovingStarted;
        private float MovingTimeCounter;

        /// <summary>
        /// Subscribers receive the length of each movement step after the ramp has been applied.
        /// </summary>
        public delegate void CursorMoveHandler(float dist_abs);
        public static event CursorMoveHandler OnCursorMove;

        private bool IsLocked;

        IEnumerator Start()
        {
            yield return null;

            GamepadManager.AddInputEventDelegate_AxisActive(MoveLeftActionName, OnGamepadMoveLeft);
            GamepadManager.AddInputEventDelegate_AxisActive(MoveRightActionName, OnGamepadMoveRight);
            GamepadManager.AddInputEventDelegate_AxisActive(MoveUpActionName, OnGamepadMoveUp);
            GamepadManager.AddInputEventDelegate_AxisActive(MoveDownActionName, OnGamepadMoveDown);
            GamepadManager.AddInputEventDelegate_ButtonPress(ClickActionName, OnGamepadPress);
            GamepadManager.AddInputEventDelegate_ButtonRelease(ClickActionName, OnGamepadRelease);
            GamepadManager.AddInputEventDelegate_ButtonRelease(DropItemActionName, OnGamepadDrop);

            // Runs after registration, so it overrides any CursorSpeed value set before this
            // point.
            _cursorSpeed = _defaultCursorSpeed;
        }

        void Update()
        {
            // Movement start and end are detected as transitions between this frame's IsMoving and
            // the previous frame's.
            if (IsMoving && !IsMovingPrev)
            {
                OnCursorMoveStart();
            }
            if (!IsMoving && IsMovingPrev)
            {
                OnCursorMoveEnd();
            }
            IsMovingPrev = IsMoving;
            // Cleared here so that a frame with no axis events counts as stopped on the next
            // Update.
            IsMoving = false;

            if (IsMovingStarted)
            {
                MovingTimeCounter += Time.deltaTime;
            }

            // Ends a drag after the button has been released, once an Update has passed since the
            // last drag movement.
            if (IsDrag && IsCanDragEnd && !IsPress)
            {
                Vector3 pos = gzInputManager.GetMousePosition();
                SingletonMB<gzInputManager>.Instance.TouchMoveEnd(pos, pos, 0);
                IsDrag = false;
            }
            // Armed after the check above, so it can only end a drag on a later frame.
            if (IsDrag) IsCanDragEnd = true;
        }

        private void OnCursorMoveStart()
        {
            MovingTimeCounter = 0;
            IsMovingStarted = true;
        }

        private void OnCursorMoving(Vector3 dMove)
        {
            // The ramp factor k grows linearly from 0 to 1. With 0.85 s, a movement 0.425 s old
            // gives k = 0.5 and anything over 0.85 s gives 1. A setting of 0 makes k 0, so the
            // cursor does not move. Because the counter is reset at the start, the first frames of
            // a movement are scaled close to zero.
            float k = _timeInertionOnStart == 0 ? 0 : Mathf.Min(MovingTimeCounter, _timeInertionOnStart) / _timeInertionOnStart;
            dMove.x *= k;
            dMove.y *= k;

            Vector3 cur = gzInputManager.GetMousePosition();
            // The new position is clamped to the screen rectangle before it is applied.
            Vector3 pos = CheckBounds(cur + dMove);
            gzInputManager.SetMousePosition(pos);

            if (IsPress)
            {
                // The first move of a held button starts the drag from where it was pressed.
                if (!IsDrag) SingletonMB<gzInputManager>.Instance.TouchMoveStart(cur, pos, 0);
                IsDrag = true;
                IsCanDragEnd = false;
                // Each move while the button is held reports the clamped position as both touch
                // arguments.
                SingletonMB<gzInputManager>.Instance.TouchMove(pos, pos, 0);
            }

            IsMoving = true;
            // The magnitude reported is that of the scaled step before clamping.
            if (OnCursorMove != null) OnCursorMove(dMove.magnitude);
        }

        void OnCursorMoveEnd()
        {
            IsMovingStarted = false;
            MovingTimeCounter = 0;
        }

        private Vector3 CheckBounds(Vector3 pos)
        {
            if (pos.x < 0) pos.x = 0;
            if (pos.x > Screen.width) pos.x = Screen.width;

            if (pos.y < 0) pos.y = 0;
            if (pos.y > Screen.height) pos.y = Screen.height;

            return pos;
        }

        void OnGamepadMoveLeft(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            // Squaring the axis gives fine control near the centre of the stick. For example, an
            // axis of 0.5 at 60 fps moves 0.25 × 1100 × 0.0167, about 4.6 pixels, before the ramp
            // is applied.
            float d = Mathf.Abs(data.GetAxis() * data.GetAxis()) * CursorSpeed * Time.deltaTime;
            OnCursorMoving(new Vector3(-d, 0, 0));
        }

        void OnGamepadMoveRight(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            float d = Mathf.Abs(data.GetAxis() * data.GetAxis()) * CursorSpeed * Time.deltaTime;
            OnCursorMoving(new Vector3(d, 0, 0));
        }

        void OnGamepadMoveUp(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            float d = Mathf.Abs(data.GetAxis() * data.GetAxis()) * CursorSpeed * Time.deltaTime;
            // Screen y grows upward here, so up is +y and down is −y.
            OnCursorMoving(new Vector3(0, d, 0));
        }

        void OnGamepadMoveDown(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            float d = Mathf.Abs(data.GetAxis() * data.GetAxis()) * CursorSpeed * Time.deltaTime;
            OnCursorMoving(new Vector3(0, -d, 0));
        }

        private void OnGamepadPress(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            if (IsLocked) return;
            if (GamepadManager.IsLockClick) return;

            // Scans every GamepadButtonBase in the scene and clicks the first one that is active
            // in the hierarchy, active, under the pointer and set to fire on press.
            var array = FindObjectsOfType<GamepadButtonBase>();
            foreach (var btn in array)
            {
                if (btn == null) continue;
                if (btn.gameObject.activeInHierarchy && btn.IsActive() && btn.IsOver)
                {
                    if (btn.IsWorkOnPress())
                    {
                        btn.OnButtonClick();
                        break;
                    }
                }
            }

            Vector3 pos = gzInputManager.GetMousePosition();
            // A touch is sent at the pointer whether or not a button took the press.
            SingletonMB<gzInputManager>.Instance.SimpleTouch(pos, pos, 0);

            IsPress = true;
            // Cleared so that the next movement while held opens a new drag starting at the
            // pressed position.
            IsDrag = false;

            LockOnTime();
        }

        private void OnGamepadRelease(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            if (IsLocked) return;
            if (GamepadManager.IsLockClick) return;

            // The same scan as on press, but it picks buttons set to fire on release.
            var array = FindObjectsOfType<GamepadButtonBase>();
            foreach (var btn in array)
            {
                if (btn == null) continue;
                if (btn.gameObject.activeInHierarchy && btn.IsActive() && btn.IsOver)
                {
                    if (btn.IsWorkOnRelease())
                    {
                        btn.OnButtonClick();
                        break;
                    }
                }
            }

            // A drag is closed with TouchMoveEnd only if an Update has run since the last drag
            // movement; otherwise Update closes it on a later frame.
            if (IsDrag && IsCanDragEnd)
            {
                Vector3 pos = gzInputManager.GetMousePosition();
                SingletonMB<gzInputManager>.Instance.TouchMoveEnd(pos, pos, 0);
                IsDrag = false;
            }

            IsPress = false;

            LockOnTime();
        }

        private void OnGamepadDrop(Rewired.InputActionEventData data)
        {
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) return;

            if (IsLocked) return;
            if (GamepadManager.IsLockClick) return;

            // Works on the selected item of the gamepad inventory view; nothing happens without a
            // view or a selection.
            advInventoryVisual_Gamepad _vis = GameObject.FindObjectOfType<advInventoryVisual_Gamepad>();

            if (_vis)
            {
                advInventoryItemVisual _item = _vis.GetSelectedItem();
                if (_item)
                {
                    // Multi-part items the player has not fully collected are not dropped and show
                    // the wrong-hint effect instead. For example, TotalCount 3 with 2 collected
                    // gives the effect, while 3 of 3 drops the item.
                    if (_item.InventoryItem.TotalCount > 1 && advInventoryManager.LoadPlayerItemTotalCount(_item.InventoryItem) < _item.InventoryItem.TotalCount)
                    {
                        if (gzApplication.AdventureParams.WrongHintEffectPrefab != null)
                        {
                            gzEffect.InstantiateEffect(gzApplication.AdventureParams.WrongHintEffectPrefab, this.transform, true, true);
                        }
                    }
                    else
                    {
                        // The item is dropped at the current pointer position through its
                        // DragableObject component.
                        SingletonMB<GestureManager>.Instance.TryDropOnZone(_item.GetComponent<DragableObject>(), gzInputManager.GetMousePosition());
                    }
                }
            }

            LockOnTime();
        }

        private IEnumerator LockOnTime(float lockTime = 0.5f)
        {
            IsLocked = true;
            yield return new WaitForSeconds(lockTime);
            IsLocked = false;
        }
    }
}
