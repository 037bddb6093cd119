/*
 * Letter reading panel that listens to the static Letter open and close events: opening marks the
 * letter read, shows the panel and fills its LetterPlace, while closing clears the letter and
 * hides the panel.
 */
namespace Minigames.Email
{
    using I2.Loc;
    using UnityEngine;

    public class LetterVisual : MonoBehaviour
    {
        private Letter CurrentLetter;

        public GameObject SendButton;

        public LetterPlace LetterPlace;

        void Start()
        {
            // Subscribed before hiding itself, so the inactive panel still receives Open events
            // and can reactivate; OnDestroy removes the handlers.
            Letter.OnOpen += OnLetterOpen;
            Letter.OnClose += OnLetterClose;
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            Letter.OnOpen -= OnLetterOpen;
            Letter.OnClose -= OnLetterClose;
        }

        void OnLetterOpen(Letter letter) {
            CurrentLetter = letter;
            CurrentLetter.Read();
            gameObject.SetActive(true);
            Refresh();
        }

        void OnLetterClose(Letter letter) {
            CurrentLetter = null;
            gameObject.SetActive(false);
        }

        void Refresh() {
            if (CurrentLetter == null) {
                Debug.LogError("LetterVisual::Refresh: Current letter == null!");
                return;
            }
            if (LetterPlace == null) {
                Debug.LogError("LetterVisual::Refresh: LetterPlace == null!");
                return;
            }
            if (SendButton) {
                // Send is offered only while the letter is still a draft.
                SendButton.SetActive(CurrentLetter.IsDraft);
            }
            LetterPlace.ShowLetter(CurrentLetter);
        }

        public void SendClick() {
            if (CurrentLetter) {
                CurrentLetter.Send();
                // Refresh after Send hides the send button and lets LetterPlace switch the marker
                // from Draft to Delivered.
                Refresh();
            }
        }

        public void CloseClick() {
            if (CurrentLetter) {
                CurrentLetter.Close();
                CurrentLetter = null;
            }
        }

    }
}
