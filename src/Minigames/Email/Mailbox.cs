/*
 * Mailbox asset holding the expected owner's name and surname plus its letters; Open and Close
 * only raise static events, and the views and MailboxController track the open mailbox from them.
 */
namespace Minigames.Email
{
    using System.Collections.Generic;
    using UnityEngine;
    
    [System.Serializable]
    public class Mailbox : ScriptableObject {

        public delegate void OpenHandler (Mailbox mailbox);

        public delegate void CloseHandler (Mailbox mailbox);

        public static event OpenHandler OnOpen;

        public static event CloseHandler OnClose;

        [SerializeField]
        public string Name = string.Empty;

        [SerializeField]
        public string Surname = string.Empty;

        [SerializeField]
        public List<Letter> Letters = new List<Letter>();

        public void Open() {
            if (OnOpen != null) {
                OnOpen(this);
            }
        }

        public void Close() {
            if (OnClose != null) {
                OnClose(this);
            }
        }

        /// <summary>
        /// Both name and surname must match, case-insensitively through ToUpper on each side, so
        /// "anna" and "ANNA" are accepted as equal.
        /// </summary>
        public bool CheckAuthentication(AuthenticationData data) {
            return (
                (Name.ToUpper() == data.Name.ToUpper()) &&
                (Surname.ToUpper() == data.Surname.ToUpper()));
        }

    }
}
