/*
 * Button that passes its own GameObject to MailboxVisual, which opens the letter of the
 * LetterPlace on it.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using PRIRATIX;

    public class MailboxLetterButton : ButtonBase
    {
        public MailboxVisual mailbox;

        protected override void OnClick()
        {
            if (mailbox) mailbox.LetterClick(gameObject);
        }
    }
}
