/*
 * Mailbox list panel: it appears when a mailbox opens, fills its LetterPlace slots with that
 * mailbox's letters in order, and hides on close. It also refreshes when a letter closes, so
 * status markers pick up the read state set on opening. After each refresh it raises OnRefresh
 * with fresh draft, read and unread counts.
 */
namespace Minigames.Email
{
    using System.Collections.Generic;
    using UnityEngine;

    public class MailboxVisual : MonoBehaviour
    {
        private Mailbox CurrentMailBox;

        public List<LetterPlace> LettersPlaces = new List<LetterPlace>();

        public delegate void RefreshHandler (Mailbox mailbox, MailboxVisual mailboxVisual);

        public static event RefreshHandler OnRefresh;

        private int _DraftCount;

        public int DraftCount {
            get {
                return _DraftCount;
            }
        }

        private int _ReadCount;

        public int ReadCount {
            get {
                return _ReadCount;
            }
        }

        private int _UnreadCount;

        public int UnreadCount {
            get {
                return _UnreadCount;
            }
        }

        void Start()
        {
            // Subscribed before deactivating itself so the hidden panel still receives these
            // static events.
            Mailbox.OnOpen += OnMailboxOpen;
            Mailbox.OnClose += OnMailboxClose;
            Letter.OnClose += OnLetterClose;
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Mailbox.OnOpen -= OnMailboxOpen;
            Mailbox.OnClose -= OnMailboxClose;
            Letter.OnClose -= OnLetterClose;
        }

        void OnMailboxOpen(Mailbox mailbox) {
            CurrentMailBox = mailbox;
            gameObject.SetActive(true);
            Refresh();
        }

        void OnMailboxClose(Mailbox mailbox) {
            CurrentMailBox = null;
            gameObject.SetActive(false);
        }

        void OnLetterClose(Letter letter) {
            Refresh();
        }

        void Refresh()
        {
            CalculateLetters();
            if (CurrentMailBox != null) {
                // Slots and letters pair by index; spare slots are hidden and letters beyond the
                // slot count are not shown. Example: 3 letters and 5 slots show slots 0 to 2 and
                // hide 3 and 4.
                int letters_count = CurrentMailBox.Letters.Count;
                for(int i=0; i<LettersPlaces.Count; i++)
                {
                    LetterPlace letter = LettersPlaces[i];
                    if(i >= letters_count){
                        letter.gameObject.SetActive(false);
                    } else {
                        letter.gameObject.SetActive(true);
                        letter.ShowLetter(CurrentMailBox.Letters[i]);
                    }
                }
                if (OnRefresh != null) {
                    OnRefresh(CurrentMailBox, this);
                }
            }
        }

        public void CalculateLetters()
        {
            // Counts reset first and stay zero when no mailbox is open.
            _DraftCount = 0;
            _ReadCount = 0;
            _UnreadCount = 0;
            if (CurrentMailBox) {
                foreach (Letter item in CurrentMailBox.Letters) {
                    // Drafts are counted apart from the read split, so ReadCount plus UnreadCount
                    // always equals the letter count and a draft also counts as read or unread.
                    if (item.IsDraft) {
                        _DraftCount++;
                    }
                    if (item.IsRead) {
                        _ReadCount++;
                    }else{
                        _UnreadCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Expects a LetterPlace on the clicked object; opening raises Letter.OnOpen, which
        /// LetterVisual answers.
        /// </summary>
        public void LetterClick(GameObject leter) {
            if (leter != null) {
                LetterPlace place = leter.GetComponent<LetterPlace>();
                if (place) {
                    if (place.CurrentLetter) {
                        place.CurrentLetter.Open();
                    }
                }
            }
        }

        public void LogoutClick()
        {
            if (CurrentMailBox != null) {
                // Close raises Mailbox.OnClose, which hides this panel and clears
                // MailboxController's open mailbox so the next login searches all mailboxes.
                CurrentMailBox.Close();
                CurrentMailBox = null;
            }
        }

    }
}
