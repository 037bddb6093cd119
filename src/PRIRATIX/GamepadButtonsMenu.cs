/*
 * Moves a selection through an ordered list of GamepadButtons with an axis action, and clicks the
 * selected button with a button-release action. OnEnable registers both handlers with
 * GamepadManager and OnDisable removes them. Start picks and activates the first active button,
 * but only when the gamepad is enabled. OnSelect adds up axis values until they pass a threshold
 * and then steps the selection forward or backward in list order, wrapping around and skipping
 * inactive buttons.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PRIRATIX
{
    public class GamepadButtonsMenu : MonoBehaviour
    {
        private GamepadButton SelectedButton;

        [Tooltip("Список кнопок. Нужно располагать в порядке их переключения.")]
        public List<GamepadButton> RewiredButtons = new List<GamepadButton>();

        [Tooltip("Имя экшена для выбора кнопки.")]
        public string SelectActionName = string.Empty;
        [Tooltip("Имя экшена для нажатия на кнопку.")]
        public string ClickActionName = string.Empty;

        /// <summary>
        /// Running sum of absolute axis values since the last step. With an axis of 1.0 on every
        /// event, one step happens every ten events.
        /// </summary>
        private float delta;
        private const float treshold = 10f;

        void OnEnable()
        {
            // Cleared so that a partial sum left over from before the component was disabled
            // cannot cause an early step.
            delta = 0f;
            GamepadManager.AddInputEventDelegate_AxisActive(SelectActionName, OnSelect);
            GamepadManager.AddInputEventDelegate_ButtonRelease(ClickActionName, OnClick);
        }

        void OnDisable()
        {
            GamepadManager.RemoveInputEventDelegate_AxisActive(SelectActionName, OnSelect);
            GamepadManager.RemoveInputEventDelegate_ButtonRelease(ClickActionName, OnClick);
        }

        // Use this for initialization
        void Start()
        {
            if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
            {
                if (RewiredButtons != null && RewiredButtons.Count > 0)
                {
                    foreach (GamepadButton btn in RewiredButtons)
                    {
                        if (btn.IsActive())
                        {
                            SelectedButton = btn;
                            SelectedButton.OnActivate(true);
                            break;
                        }
                    }
                }
            }
        }

        void OnDestroy()
        {
        }

        public void OnSelect(Rewired.InputActionEventData data)
        {
            // Zero readings are ignored; they neither add to the sum nor decide a direction.
            if (data.GetAxis() == 0) return;
            delta += Mathf.Abs(data.GetAxis());
            if (delta < treshold) return;
            delta = 0;

            if (RewiredButtons != null && RewiredButtons.Count > 0)
            {
                GamepadButton prevSelectedButton = SelectedButton;

                // With no current selection, this event only picks the first active button and
                // does not step.
                if (SelectedButton == null)
                {
                    foreach (GamepadButton btn in RewiredButtons)
                    {
                        if (btn.IsActive())
                        {
                            SelectedButton = btn;
                            break;
                        }
                    }
                }
                else if (SelectedButton.IsActive())
                {
                    // The old button is deactivated before the search. If it ends up selected
                    // again, it is reactivated further down.
                    SelectedButton.OnActivate(false);

                    // Finds the index i of the current button. If it is no longer in the list, i
                    // ends up equal to Count.
                    int i = 0;
                    for (; i < RewiredButtons.Count; i++)
                    {
                        if (RewiredButtons[i] == SelectedButton) break;
                    }

                    GamepadButton newSelected = null;
                    // A positive axis steps forward. For [A, B, C] with C selected and B inactive,
                    // the search finds nothing after index 2 and wraps to A.
                    if (data.GetAxis() > 0)
                    {
                        for (int j = i + 1; j < RewiredButtons.Count; j++)
                        {
                            if (RewiredButtons[j].IsActive()) { newSelected = RewiredButtons[j]; break; }
                        }
                        if (newSelected == null)
                        {
                            // The wrap-around search includes i itself, so when only one button is
                            // active the selection stays on it.
                            for (int j = 0; j <= i && j < RewiredButtons.Count; j++)
                            {
                                if (RewiredButtons[j].IsActive()) { newSelected = RewiredButtons[j]; break; }
                            }
                        }
                    }
                    else
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            if (RewiredButtons[j].IsActive()) { newSelected = RewiredButtons[j]; break; }
                        }
                        if (newSelected == null)
                        {
                            // The backward wrap-around runs from the end of the list down to i,
                            // again including the current button.
                            for (int j = RewiredButtons.Count - 1; j >= i; j--)
                            {
                                if (RewiredButtons[j].IsActive()) { newSelected = RewiredButtons[j]; break; }
                            }
                        }
                    }

                    // newSelected is still null only when no button is active, and in that case
                    // the selection is cleared.
                    SelectedButton = newSelected;
                }

                // The selection, deactivated above when it stepped, is activated again even when
                // it stays on a single active button.
                if (SelectedButton && SelectedButton.IsActive())
                {
                    SelectedButton.OnActivate(true);
                }
            }
        }

        public void OnClick(Rewired.InputActionEventData data)
        {
            // The click is forwarded only while the selected button is still active.
            if (SelectedButton && SelectedButton.IsActive())
            {
                SelectedButton.OnButtonClick();
            }
        }
    }
}
