/*
 * Base behaviour for clickable NGUI widgets. Click first checks the UIButton, UIToggle or UISlider
 * on the same object. It then flips every UIToggle, shows every UIButton as Pressed, and only then
 * calls the virtual OnClick that derived buttons override. SetButtonActive keeps a highlight flag,
 * shown as Hover or Normal. SetButtonEnabled switches the buttons and the key binding together.
 */
using UnityEngine;
using PRIRATIX;

namespace PRIRATIX
{
    public class ButtonBase : MonoBehaviour
    {
        protected void Awake()
        {
        }

        protected void Start()
        {
        }

        protected void OnDestroy()
        {
        }

        protected void OnEnable()
        {
        }

        protected void OnDisable()
        {
        }

        protected virtual void OnClick()
        {
        }

        public void Click()
        {
            if(IsButtonEnabled())
            {
                // Toggles flip before OnClick runs, so an override already reads the new value.
                UIToggle[] toggles = GetComponents<UIToggle>();
                foreach (UIToggle toggle in toggles)
                {
                    toggle.value = !toggle.value;
                }
                UIButton[] buttons = GetComponents<UIButton>();
                foreach (UIButton button in buttons)
                {
                    button.SetState(UIButtonColor.State.Pressed, true);
                }

                OnClick();
            }
        }

        /// <summary>
        /// A highlight flag only; Click and IsButtonEnabled never read it.
        /// </summary>
        bool IsButtonActivate = false;
        public bool GetButtonActive()
        {
            return IsButtonActivate;
        }
        public void SetButtonActive(bool bActive)
        {
            IsButtonActivate = bActive;
            UIButton[] buttons = GetComponents<UIButton>();
            foreach (UIButton button in buttons)
            {
                if (bActive)
                {
                    button.SetState(UIButtonColor.State.Hover, true);
                }
                else
                {
                    button.SetState(UIButtonColor.State.Normal, true);
                }
            }
        }

        /// <summary>
        /// With ResetState false, each button keeps its current visual state, such as Hover.
        /// </summary>
        public void SetButtonEnabled(bool bEnable, bool ResetState = true)
        {
            UIButton[] buttons = GetComponents<UIButton>();
            foreach (UIButton button in buttons)
            {
                button.isEnabled = bEnable;
                if (ResetState)
                {
                    button.SetState(UIButtonColor.State.Normal, true);
                }
            }

            UIKeyBinding keyBind = GetComponent<UIKeyBinding>();
            if (keyBind)
            {
                keyBind.enabled = bEnable;
            }
        }
        public bool IsButtonEnabled()
        {
            // Starts true, so an object with none of the three components counts as enabled. Each
            // component found overwrites the result, so a slider outranks a toggle and a toggle
            // outranks a button.
            bool bEnabled = true;

            UIButton button = GetComponent<UIButton>();
            if (button)
            {
                // Only a button needs both its own isEnabled flag and an active, enabled object.
                bEnabled = button.isEnabled && button.isActiveAndEnabled;
            }

            UIToggle toggle = GetComponent<UIToggle>();
            if (toggle)
            {
                bEnabled = toggle.isActiveAndEnabled;
            }

            UISlider slider = GetComponent<UISlider>();
            if (slider)
            {
                bEnabled = slider.isActiveAndEnabled;
            }

            return bEnabled;
        }
    }
}
