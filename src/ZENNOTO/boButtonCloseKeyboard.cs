/*
 * On click, closes the virtual keyboard by destroying the first object found with the
 * VirtualKeyboard tag, and does nothing when none exists.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    public class boButtonCloseKeyboard : ButtonBase
    {
        public boButtonCloseKeyboard()
        {

        }

        protected override void OnClick()
        {
            GameObject keyboard = GameObject.FindGameObjectWithTag("VirtualKeyboard");
            if (keyboard)
            {
                Object.Destroy(keyboard);
            }
        }
    }
}
