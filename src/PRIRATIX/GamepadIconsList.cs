/*
 * Finds the icon prefab for a button or key name in IconsList, looking only at entries whose NGUI
 * flag matches the request. The default icon fields are not used by this lookup. The result is
 * null for an empty name or when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIRATIX
{
    public class GamepadIconsList : MonoBehaviour
    {
        [Tooltip("Дефолтная иконка для кнопок джойстика, клавиатуры...")]
        public GamepadButtonIcon DefaultIconNGUI;
        [Tooltip("Дефолтная иконка для кнопок джойстика, клавиатуры...")]
        public GamepadButtonIcon DefaultIconTK2D;

        [Tooltip("Список иконок для кнопок джойстика, клавиатуры...")]
        public List<GamepadButtonIcon> IconsList = new List<GamepadButtonIcon>();

        void Start()
        {
        }

        public GamepadButtonIcon GetButtonIconPrefab(string buttonName, bool bNGUI)
        {
            GamepadButtonIcon icon = null;
            if (buttonName != string.Empty && IconsList != null)
            {
                foreach (var it in IconsList)
                {
                    // Entries for the other UI system are skipped entirely.
                    if (it.NGUI != bNGUI) continue;

                    if (it.ButtonNames != null)
                    {
                        foreach (var name in it.ButtonNames)
                        {
                            if (name.Length == 1) // одиночная буква
                            {
                                // A one-character name must equal the requested name exactly. A
                                // longer name matches as a substring, so "Ctrl" matches "Ctrl+S".
                                if (name == buttonName) 
                                { 
                                    icon = it; 
                                    // The break leaves only the inner loop and the outer loop
                                    // keeps scanning, so when several entries match, the last one
                                    // in the list wins.
                                    break; 
                                }
                            }
                            else // если больше одной буквы, то это сочетание клавиш
                            {
                                if (buttonName.Contains(name)) 
                                { 
                                    icon = it; 
                                    break; 
                                }
                            }
                        }
                    }
                }
            }

            return icon;
        }
    }
}
