// Stand-in for the Canvas Keyboard asset (VirtualKeyboard.CanvasKeyboard, CanvasKeyboardASCII; Unity
// plug-in, not in the repo): an on-screen keyboard that writes each pressed key's text into the NGUI
// UIInput on the object it was opened for ("\b" deletes the last character). Draws nothing; keys are
// pressed by the gamepad selector (CanvasKeyboardController) or by a test (StandInPressKey).
using UnityEngine;

namespace VirtualKeyboard
{
    public class CanvasKeyboard : MonoBehaviour
    {
        public GameObject inputObject;

        // Stand-in only: presses one key, as a click on that key would.
        public void StandInPressKey(string keyText)
        {
            if (inputObject == null || string.IsNullOrEmpty(keyText))
                return;
            UIInput input = inputObject.GetComponent<UIInput>();
            if (input == null)
                return;
            string v = input.value;
            if (keyText == "\b")
                input.value = v.Length > 0 ? v.Substring(0, v.Length - 1) : v;
            else
                input.value = v + keyText;
        }
    }

    public class CanvasKeyboardASCII : MonoBehaviour
    {
        // Stand-in only: the key layout, row by row; each key's text is what it writes.
        public static readonly string[][] StandInLayout =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" },
            new[] { "A", "S", "D", "F", "G", "H", "J", "K", "L" },
            new[] { "Z", "X", "C", "V", "B", "N", "M", "\b" },
            new[] { " " },
        };

        // Stand-in only: presses one key on the keyboard this layout belongs to (its parent
        // CanvasKeyboard, else the open one).
        public void StandInPressKey(string keyText)
        {
            CanvasKeyboard keyboard = GetComponentInParent<CanvasKeyboard>();
            if (keyboard == null)
                keyboard = FindObjectOfType<CanvasKeyboard>();
            if (keyboard != null)
                keyboard.StandInPressKey(keyText);
        }
    }
}
