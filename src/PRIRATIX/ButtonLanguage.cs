/*
 * Links a UIToggle to one language. On start, the toggle is checked only if the localization
 * manager's current language equals Language. Click switches the current language to it and stores
 * it in PlayerPrefs under SavedLanguage.
 */
using UnityEngine;

namespace PRIRATIX
{
	[RequireComponent(typeof(UIToggle))]
    public class ButtonLanguage : MonoBehaviour
    {
        [Tooltip("Язык, за который отвечает данная кнопка.")]
        public string Language = string.Empty;

        void Start ()
		{
            UIToggle toggle = GetComponent<UIToggle>();
            toggle.value = I2.Loc.LocalizationManager.CurrentLanguage == Language;
        }


        public void Click()
        {
            UIToggle toggle = GetComponent<UIToggle>();
            // Click has no effect while the toggle is unchecked.
            if (toggle.value)
            {
                I2.Loc.LocalizationManager.CurrentLanguage = Language;
                PlayerPrefs.SetString("SavedLanguage", Language);
            }
        }

        }
    }
