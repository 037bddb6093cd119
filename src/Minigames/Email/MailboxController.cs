/*
 * Login checker: it answers AuthenticationController's request by matching credentials against
 * mailboxes and opening the match, and follows the static mailbox open and close events to know
 * which mailbox is open.
 */
namespace Minigames.Email
{  
    using UnityEngine;

    public class MailboxController : MonoBehaviour
    {
        public MailboxesContainer Mailboxes;
        private Mailbox CurrentMailbox;
        public delegate void ErrorAuthenticationHandler();
        public static event ErrorAuthenticationHandler OnErrorAuthentication;

        void Start()
        {
            if (Mailboxes == null) {
                // Falls back to the first MailboxesContainer found in the scene; the login search
                // below reads its list.
                Mailboxes = FindObjectOfType<MailboxesContainer>();
            }
            AuthenticationController.OnAuthentication += OnAuthentication;
            Mailbox.OnOpen += OnMailboxOpen;
            Mailbox.OnClose += OnMailboxClose;
        }

        void OnDestroy() {
            AuthenticationController.OnAuthentication -= OnAuthentication;
            Mailbox.OnOpen -= OnMailboxOpen;
            Mailbox.OnClose -= OnMailboxClose;
        }

        bool OnAuthentication(AuthenticationData data)
        {
            bool is_success = false;
            // While a mailbox is open only its own credentials are accepted; otherwise the first
            // mailbox in list order that matches is opened.
            if (CurrentMailbox != null) {
                if (CurrentMailbox.CheckAuthentication(data)) {
                    // Open raises Mailbox.OnOpen, which sets CurrentMailbox here through
                    // OnMailboxOpen and shows MailboxVisual.
                    CurrentMailbox.Open();
                    is_success = true;
                }
            } else {
                foreach (Mailbox mb in Mailboxes.Mailboxes) {
                    if (mb.CheckAuthentication(data)) {
                        mb.Open();
                        is_success = true;
                        break;
                    }
                }
            }

            // A false return makes AuthenticationController show its error window.
            if (!is_success) {
                if (OnErrorAuthentication != null) {
                    OnErrorAuthentication();
                }
            }

            return is_success;
        }

        void OnMailboxOpen(Mailbox mailbox)
        {
            CurrentMailbox = mailbox;
        }

        void OnMailboxClose(Mailbox mailbox)
        {
            CurrentMailbox = null;
        }
    }
}
