/*
 * Clicking quits the application; Unity ignores Application.Quit in the editor.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class Button_Quit : ButtonBase
    {
        protected override void OnClick()
        {
            Application.Quit();
        }
    }
}
