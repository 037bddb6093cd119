/*
 * Drives the selector of a CanvasKeyboardController with five gamepad button-release actions: four
 * move the selector and Enter types the current key through KeyboarbASCII. Start moves the
 * selector to the top-left, makes the object's active state match whether the gamepad is enabled,
 * and subscribes to GamepadManager.OnActivate. OnEnable and OnDisable add and remove the input
 * handlers and the button-hover listener. The object deactivates itself whenever OnActivate fires
 * or a hover event is anything other than the pointer entering ControlButton, and deactivating it
 * also unregisters its input handlers.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class GamepadKeyboard : MonoBehaviour
    {
        public VirtualKeyboard.CanvasKeyboardASCII KeyboarbASCII;
        public GamepadButtonBase ControlButton;

        [Tooltip("Имя экшена для навигации влево по клавиатуре.")]
        public string MoveLeftActionName = string.Empty;
        [Tooltip("Имя экшена для навигации вправо по клавиатуре.")]
        public string MoveRightActionName = string.Empty;
        [Tooltip("Имя экшена для навигации вверх по клавиатуре.")]
        public string MoveUpActionName = string.Empty;
        [Tooltip("Имя экшена для навигации вниз по клавиатуре.")]
        public string MoveDownActionName = string.Empty;
        [Tooltip("Имя экшена для ввода выбранного символа.")]
        public string EnterActionName = string.Empty;

        // Use this for initialization
        void Start()
        {
            // Get() can return null, so every use below checks it first.
            if (CanvasKeyboardController.Get())
            {
                CanvasKeyboardController.Get().ChangePosSelector(CanvasKeyboardController.VelPos.TOP_LEFT);
            }

            // Changing the active state here runs OnEnable or OnDisable, which adds or removes the
            // input handlers.
            SetState(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled);

            // Subscribed in Start and removed only in OnDestroy, so unlike the input handlers this
            // stays subscribed while the object is inactive.
            GamepadManager.OnActivate += OnRewiredActivate;
        }

        void OnDestroy()
        {
            GamepadManager.OnActivate -= OnRewiredActivate;
        }

        void OnEnable()
        {
            GamepadManager.AddInputEventDelegate_ButtonRelease(MoveLeftActionName, OnMoveLeft);
            GamepadManager.AddInputEventDelegate_ButtonRelease(MoveRightActionName, OnMoveRight);
            GamepadManager.AddInputEventDelegate_ButtonRelease(MoveUpActionName, OnMoveUp);
            GamepadManager.AddInputEventDelegate_ButtonRelease(MoveDownActionName, OnMoveDown);
            GamepadManager.AddInputEventDelegate_ButtonRelease(EnterActionName, OnEnter);

            GamepadButtonBase.OnButtonOverEvent += HandleOnButtonOverEvent;
        }

        void OnDisable()
        {
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(MoveLeftActionName, OnMoveLeft);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(MoveRightActionName, OnMoveRight);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(MoveUpActionName, OnMoveUp);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(MoveDownActionName, OnMoveDown);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(EnterActionName, OnEnter);

            GamepadButtonBase.OnButtonOverEvent -= HandleOnButtonOverEvent;
        }

        private void OnRewiredActivate(bool bRewiredActive)
        {
            // The flag passed in is ignored and the keyboard is always hidden.
            SetState(false);
        }

        private void SetState(bool bRewiredActive)
        {
            bool bActive = bRewiredActive;
            // SetActive is called only on a real change, so no extra OnEnable or OnDisable runs.
            if (bActive != gameObject.activeSelf)
            {
                gameObject.SetActive(bActive);
            }
        }

        private void HandleOnButtonOverEvent(GamepadButtonBase btn, bool bOver)
        {
            // The keyboard stays up only when the event reports the pointer entering
            // ControlButton. Leaving any button, or entering a different one, hides it.
            if (!bOver || btn != ControlButton)
                SetState(false);
        }

        private void OnMoveLeft(Rewired.InputActionEventData obj)
        {
            // Each handler checks the object's own active flag and whether the gamepad is enabled
            // before moving the selector.
            if (!gameObject.activeSelf)
                return;
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) 
                return;

            if (CanvasKeyboardController.Get())
            {
                CanvasKeyboardController.Get().ChangePosSelector(CanvasKeyboardController.VelPos.LEFT);
            }
        }

        private void OnMoveRight(Rewired.InputActionEventData obj)
        {
            if (!gameObject.activeSelf)
                return;
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                return;

            if (CanvasKeyboardController.Get())
            {
                CanvasKeyboardController.Get().ChangePosSelector(CanvasKeyboardController.VelPos.RIGHT);
            }
        }

        private void OnMoveUp(Rewired.InputActionEventData obj)
        {
            if (!gameObject.activeSelf)
                return;
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                return;

            if (CanvasKeyboardController.Get())
            {
                CanvasKeyboardController.Get().ChangePosSelector(CanvasKeyboardController.VelPos.UP);
            }
        }

        private void OnMoveDown(Rewired.InputActionEventData obj)
        {
            if (!gameObject.activeSelf)
                return;
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
                return;
            if (CanvasKeyboardController.Get())
            {
                CanvasKeyboardController.Get().ChangePosSelector(CanvasKeyboardController.VelPos.DOWN);
            }
        }

        private void OnEnter(Rewired.InputActionEventData obj)
        {
            if (!gameObject.activeSelf)
                return;
            if (!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled) 
                return;

            if (CanvasKeyboardController.Get())
            {
                // The selected key is sent to the keyboard named by KeyboarbASCII.
                CanvasKeyboardController.Get().OnClick(KeyboarbASCII);

                Debug.Log("On Enter: " + KeyboarbASCII + ", object = " + gameObject.GetHashCode());
            }
        }
    }
}
