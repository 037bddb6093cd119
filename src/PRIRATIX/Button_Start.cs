/*
 * Clicking starts the game through the GameManager singleton.
 */
using UnityEngine;


namespace PRIRATIX
{
    public class Button_Start : ButtonBase
    {
        protected override void OnClick()
        {
            SingletonMB<GameManager>.Instance.StartGame();
        }
    }
}
