/*
 * Scene component holding the mailbox assets that MailboxController searches at login.
 */
namespace Minigames.Email
{
    using System.Collections.Generic;
    using UnityEngine;
    
    public class MailboxesContainer : MonoBehaviour {
        public string MailboxesAssetPath = string.Empty;

        public List<Mailbox> Mailboxes = new List<Mailbox>();

        void Start()
        {

        }
    }
}
