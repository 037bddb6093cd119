/*
 * On click, steps to the previous or next act button in a list, treating the first disabled button
 * as the act currently shown. It clicks the nearest enabled button in the chosen direction and
 * then sets the gamepad click lock.
 */
using UnityEngine;
using System.Collections.Generic;

using PRIRATIX;

namespace ZENNOTO
{
    public class boDiaryActSelector : ButtonBase
    {
        public List<ButtonBase> ActsButtons = new List<ButtonBase>();
        public bool IsPrevious = false;

        public boDiaryActSelector()
        {

        }

        protected override void OnClick()
        {
            if (ActsButtons.Count == 0)
            {
                Debug.LogError("boDiaryActSelector:: ActsButtons.Count == 0!");
                return;
            }

            // Stays 0 when every button is enabled. Example: with buttons enabled, disabled,
            // enabled, the active index is 1, so next clicks index 2 and previous clicks index 0.
            int active = 0;
            for (int i = 0; i < ActsButtons.Count; i++)
            {
                if (!ActsButtons[i].IsButtonEnabled())
                {
                    active = i;
                    break;
                }
            }

            if (IsPrevious)
            {
                for (int i = active - 1; i >= 0; i--)
                {
                    if (ActsButtons[i].IsButtonEnabled())
                    {
                        ActsButtons[i].Click();
                        GamepadManager.IsLockClick = true;
                        break;
                    }
                }
            }
            else
            {
                // Nothing happens when no enabled button lies beyond the active one.
                for (int i = active + 1; i < ActsButtons.Count; i++)
                {
                    if (ActsButtons[i].IsButtonEnabled())
                    {
                        ActsButtons[i].Click();
                        GamepadManager.IsLockClick = true;
                        break;
                    }
                }
            }
        }
    }
}
