/*
 * One letter slot in the mailbox list: ShowLetter remembers the letter, passes its From, Subject
 * and Text to Localize components as terms, and switches the status markers to match the letter's
 * saved state.
 */
namespace Minigames.Email
{
    using I2.Loc;
    using UnityEngine;
    
    public class LetterPlace : MonoBehaviour {
        public GameObject From;

        public GameObject Subject;

        public GameObject Text;

        public GameObject Unread;

        public GameObject Read;

        public GameObject Draft;

        public GameObject Delivered;

        private Letter _CurrentLetter;

        public Letter CurrentLetter {
            get {
                return _CurrentLetter;
            }
        }

        void Start()
        {

        }

        /// <summary>
        /// Of the four markers, exactly one is active: a letter authored as a draft shows Draft or,
        /// once IsDraft is cleared by Send, Delivered; any other letter shows Unread or Read.
        /// Example: IsDraftInitial false with IsRead true gives Read only.
        /// </summary>
        public void ShowLetter(Letter letter) {
            _CurrentLetter = letter;
            if (From != null) {
                SetCaption(From, letter.From);
            }
            if (Subject != null) {
                SetCaption(Subject, letter.Subject);
            }
            if (Text != null) {
                SetCaption(Text, letter.Text);
            }
            if (Unread != null) {
                Unread.SetActive((!letter.IsRead) && (!letter.IsDraftInitial));
            }
            if (Read != null) {
                Read.SetActive((letter.IsRead) && (!letter.IsDraftInitial));
            }
            if (Draft != null) {
                Draft.SetActive((letter.IsDraftInitial) && (letter.IsDraft));
            }
            if (Delivered != null) {
                Delivered.SetActive((letter.IsDraftInitial) && (!letter.IsDraft));
            }
        }

        /// <summary>
        /// Letter strings are used as localization terms; an object without a Localize component is
        /// logged and left unchanged.
        /// </summary>
        void SetCaption(GameObject obj, string caption) {
            Localize locl = obj.GetComponent<Localize>();
            if (locl == null) {
                Debug.LogError("LetterPlace: object " + obj.name + " must contain <I2.Loc.Localize> component!");
                return;
            }
            locl.SetTerm(caption, null);
            locl.OnLocalize(true);
        }

        
    }
}
