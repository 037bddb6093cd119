/*
 * Email letter asset whose read and draft flags persist in the profile's "Email" section, keyed by
 * a prefix plus RefName, and fall back to the authored initial values until first saved. Open,
 * Close, Read and Send raise static events, so the mailbox and letter views react without holding
 * references to each other. Read and Send update the saved flag before raising, so handlers
 * already see the new state.
 */
namespace Minigames.Email
{
    using UnityEngine;
    using System;
    using PRIRATIX;

    [Serializable]
    public class Letter : ScriptableObject {
        
        public delegate void OpenHandler (Letter letter);

        public delegate void CloseHandler (Letter letter);

        public delegate void ReadHandler (Letter letter);

        public delegate void SendHandler (Letter letter);

        private const string READ_SAVE_VAR = "IsRead_";

        private const string DRAFT_SAVE_VAR = "IsDraft_";

        public static event OpenHandler OnOpen;

        public static event CloseHandler OnClose;

        public static event ReadHandler OnRead;

        public static event SendHandler OnSend;

        /// <summary>
        /// Part of the save key, so letters sharing a RefName share saved read and draft state.
        /// </summary>
        [SerializeField]
        public string RefName = string.Empty;

        [SerializeField]
        public string From = string.Empty;

        [SerializeField]
        public string Subject = string.Empty;

        [SerializeField]
        public string Text = string.Empty;

        [SerializeField]
        public bool IsReadInitial;

        [SerializeField]
        public bool IsDraftInitial;

        /// <summary>
        /// Example: with IsReadInitial false and nothing saved, the letter reads as unread; after
        /// Read stores true, every later get returns true.
        /// </summary>
        public bool IsRead {
            get {
                bool b = IsReadInitial;
                if (Profile.IsLocalVarExist(READ_SAVE_VAR + RefName, "Email")) {
                    b = Profile.LoadLocalVar<bool>(READ_SAVE_VAR + RefName, "Email");
                }
                return b;
            }
            set {
                Profile.SaveLocalVar<bool>(READ_SAVE_VAR + RefName, value, "Email");
            }
        }

        /// <summary>
        /// Once Send stores false, a letter authored as a draft stays sent across sessions.
        /// </summary>
        public bool IsDraft {
            get {
                bool b = IsDraftInitial;
                if (Profile.IsLocalVarExist(DRAFT_SAVE_VAR + RefName, "Email")) {
                    b = Profile.LoadLocalVar<bool>(DRAFT_SAVE_VAR + RefName, "Email");
                }
                return b;
            }
            set {
                Profile.SaveLocalVar<bool>(DRAFT_SAVE_VAR + RefName, value, "Email");
            }
        }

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

        public void Read() {
            IsRead = true;
            if (OnRead != null) {
                OnRead(this);
            }
        }

        public void Send() {
            IsDraft = false;
            if (OnSend != null) {
                OnSend(this);
            }
        }

    }
}
