/*
 * On click, selects the linked input field at once and opens a virtual keyboard one frame later,
 * unless an object tagged VirtualKeyboard already exists. A new keyboard is made from the prefab,
 * parented under this button's root, and pointed at the same input object so its keys reach that
 * field.
 */
using UnityEngine;
using System.Collections;
using PRIRATIX;
using VirtualKeyboard;

namespace ZENNOTO
{
    public class boButtonShowKeyboard : ButtonBase
    {
        public GameObject KeyboardPrefab;
        public GameObject InputObject;

        public boButtonShowKeyboard()
        {

        }

        protected override void OnClick()
        {
            StartCoroutine(CreateKeyboardOnNextFrame());
            if (InputObject)
            {
                UIInput inputComp = InputObject.GetComponent<UIInput>();
                if (inputComp)
                {
                    inputComp.isSelected = true;
                }
            }
        }

        private IEnumerator CreateKeyboardOnNextFrame()
        {
            // After this one-frame wait, a keyboard removed with Object.Destroy during the click
            // frame is gone, so the tag search no longer finds it.
            yield return null;

            // Пробуем найти уже открытую клаву.
            GameObject OpenKeyboard = GameObject.FindGameObjectWithTag("VirtualKeyboard");
            if (OpenKeyboard)
            {
                Debug.Log("Opened keyboard founded.");
            }
            else
            {
                if (KeyboardPrefab == null)
                {
                    Debug.LogError("KeyboardPrefab == null!");
                }
                else
                {
                    GameObject keyboard = Object.Instantiate(KeyboardPrefab) as GameObject;
                    if (keyboard == null)
                    {
                        Debug.LogError("Instantiate virtual keyboard error!");
                    }
                    else
                    {
                        // Later lookups by both keyboard buttons find the keyboard only through
                        // the VirtualKeyboard tag, so the prefab must carry that tag.
                        keyboard.transform.parent = transform.root;
                        CanvasKeyboard cb = keyboard.GetComponentInChildren<CanvasKeyboard>();
                        if (cb)
                        {
                            cb.inputObject = InputObject;
                        }
                    }
                }
            }
        }
    }
}
