/*
 * Ties a button to a gamepad action. While enabled, it registers the inherited OnButtonPress and
 * OnButtonRelease handlers for ActionName with GamepadManager, on press, release or both as
 * ClickType says. It removes them again on disable. IsWorkOnPress and IsWorkOnRelease report the
 * same choice.
 */
using UnityEngine;
using Rewired;

namespace PRIRATIX
{
    public class GamepadButton : GamepadButtonBase
    {
        public enum InputEventType
        {
            Press,
            Release,
            Both
        };
        [Tooltip("При каком событии срабатывает клик.")]
        public InputEventType ClickType = InputEventType.Release;

        void OnEnable()
        {
            base.OnEnable();
            // An empty ActionName registers nothing, and OnDisable then removes nothing.
            if (ActionName != string.Empty)
            {
                if (ClickType == InputEventType.Press || ClickType == InputEventType.Both)
                {
                    GamepadManager.AddInputEventDelegate_ButtonPress(ActionName, OnButtonPress);
                }
                if (ClickType == InputEventType.Release || ClickType == InputEventType.Both)
                {
                    GamepadManager.AddInputEventDelegate_ButtonRelease(ActionName, OnButtonRelease);
                }
            }
        }

        void OnDisable()
        {
            // Removal reads ClickType again, so it matches what OnEnable added only if ClickType
            // was not changed while enabled.
            if (ActionName != string.Empty)
            {
                if (ClickType == InputEventType.Press || ClickType == InputEventType.Both)
                {
                    GamepadManager.RemoveInputEventDelegate_ButtonPress(ActionName, OnButtonPress);
                }
                if (ClickType == InputEventType.Release || ClickType == InputEventType.Both)
                {
                    GamepadManager.RemoveInputEventDelegate_ButtonRelease(ActionName, OnButtonRelease);
                }
            }
            base.OnDisable();
        }

        public override bool IsWorkOnPress()
        {
            // Both counts as press and release.
            return (ClickType == InputEventType.Press || ClickType == InputEventType.Both);
        }
        public override bool IsWorkOnRelease()
        {
            return (ClickType == InputEventType.Release || ClickType == InputEventType.Both);
        }
    }
}
