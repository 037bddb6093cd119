/*
 * Button that asks the assigned MailboxVisual to close the open mailbox.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using PRIRATIX;

    public class MailboxLogoutButton : ButtonBase
    {
        public MailboxVisual mailbox;

        protected override void OnClick()
        {
            if (mailbox) mailbox.LogoutClick();
        }
    }
}
