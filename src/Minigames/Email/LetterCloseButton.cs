/*
 * Button that asks the assigned LetterVisual to close the letter it currently shows.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using PRIRATIX;

    public class LetterCloseButton : ButtonBase
    {
        public LetterVisual letter;

        protected override void OnClick()
        {
            if (letter) letter.CloseClick();
        }
    }
}
