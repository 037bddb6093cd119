/*
 * Button that asks the assigned LetterVisual to send the letter it currently shows.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using PRIRATIX;

    public class LetterSendButton : ButtonBase
    {
        public LetterVisual letter;

        protected override void OnClick()
        {
            if (letter) letter.SendClick();
        }
    }
}
