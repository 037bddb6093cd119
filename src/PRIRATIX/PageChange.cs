/*
 * Keeps a current page index in the range 0..NumPages-1, with previous and next buttons and swipes
 * to change it. When SaveCurrentPage is set, the page is stored in Profile under a key made from
 * the scene name, the object's name and "_PageChanger_CurrentPage". Otherwise it is kept in a
 * field. Every set clamps the value, raises OnPageChange and shows or hides the two buttons.
 * Swipes also play the buttons' UIPlaySound, but only when the page really changed.
 */
using UnityEngine;

namespace PRIRATIX
{
    /// <summary>
    ///  Страницы меняются влево-вправо.
    /// </summary>
    public class PageChange : MonoBehaviour
    {
        public GameObject ButtonPrev;
        public GameObject ButtonNext;

        private UIPlaySound pageSoundPrev;
        private UIPlaySound pageSoundNext;
        /// <summary>
        /// Событие вызывается при смене страницы.
        /// </summary>
        public event PageChangeHandler OnPageChange;

        public delegate void PageChangeHandler (int OldPage, int NewPage);

        [SerializeField]
        private int _NumPages;
        /// <summary>
        /// Кол-во страниц
        /// </summary>
        public int NumPages
        {
            get { return _NumPages; }
            set { _NumPages = value; }
        }


        private int _CurrentPage;

        public bool SaveCurrentPage = true;
        /// <summary>
        /// Текущая страница (от 0 до NumPages-1)
        /// </summary>
        public int CurrentPage
        {
            get
            {
                if (SaveCurrentPage)
                {
                    // With saving on, the in-memory field is ignored and a missing key reads as
                    // page 0. Two objects with the same name in the same scene share one stored
                    // page.
                    if (Profile.IsGlobalVarExist(SceneManager.GetSceneName(this.transform) + this.gameObject.name + "_PageChanger_CurrentPage"))
                        return Profile.LoadGlobalVar<int>(SceneManager.GetSceneName(this.transform) + this.gameObject.name + "_PageChanger_CurrentPage");
                    else
                        return 0;
                }

                return _CurrentPage;
            }
            set
            {
                // With NumPages = 5, a value of 7 becomes 4 and -2 becomes 0. With NumPages = 0,
                // the second check turns 0 into -1.
                if (value < 0)
                    value = 0;
                if (value >= _NumPages)
                    value = _NumPages - 1;

                int prevPage = 0;

                if (SaveCurrentPage)
                {
                    prevPage = Profile.LoadGlobalVar<int>(SceneManager.GetSceneName(this.transform) + this.gameObject.name + "_PageChanger_CurrentPage");
                    Profile.SaveGlobalVar<int>(SceneManager.GetSceneName(this.transform) + this.gameObject.name + "_PageChanger_CurrentPage", value);
                }
                else
                {
                    prevPage = _CurrentPage;
                    _CurrentPage = value;
                }

                // The event is raised even when clamping leaves the page unchanged, for example
                // NextClick on the last page gives (4,4).
                if (OnPageChange != null)
                    OnPageChange(prevPage, value);

                UpdateButtons();

            }
        }

        public void PrevClick()
        {
            // Reads the current page and writes it back minus one, so the setter's clamping and
            // event apply to button clicks too.
            CurrentPage--;
        }
        public void NextClick()
        {
            CurrentPage ++;
        }

        /// <summary>
        /// Проверить кнопки страниц справа/слева
        /// </summary>
        public void UpdateButtons()
        {
            if (ButtonPrev != null)
            {
                ButtonPrev.SetActive(CurrentPage > 0);
            }
            if (ButtonNext != null)
            {
                // The next button is hidden on the last page, index NumPages-1.
                ButtonNext.SetActive(CurrentPage < _NumPages - 1);
            }
        }

        /// <summary>
        /// Начало.
        /// </summary>
        void Start ()
        {
            // найти скрипты для получения события play
            if (pageSoundPrev == null && ButtonPrev != null)
            {
                // The buttons' sound components are cached so that a swipe plays the same sound as
                // a click.
                UIPlaySound snd = ButtonPrev.GetComponent<UIPlaySound> ();
                if (snd)
                {
                    pageSoundPrev = snd;
                }
            }

            if (pageSoundNext == null && ButtonNext != null)
            {
                UIPlaySound snd = ButtonNext.GetComponent<UIPlaySound>();
                if (snd)
                {
                    pageSoundNext = snd;
                }
            }

            UpdateButtons();
        }

        void OnEnable()
        {
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd += On_Swipe;
        }

        void OnDisable()
        {
            HedgehogTeam.EasyTouch.EasyTouch.On_SwipeEnd -= On_Swipe;
        }

        void On_Swipe(HedgehogTeam.EasyTouch.Gesture gesture)
        {

            // Swipes are ignored while the GameManager is missing or gameplay is locked, and also
            // when swipeLength is 200 or less.
            if(SingletonMB<GameManager>.Instance != null && !SingletonMB<GameManager>.Instance.LockGameplay && gesture.swipeLength > 200)
            {
                if(gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Right)
                {
                    int prev_page = this.CurrentPage;
                    PrevClick();

                    // The sound is played only if the page actually moved, since a swipe past the
                    // first or last page is clamped back.
                    if (prev_page != CurrentPage && pageSoundPrev)
                    {
                        pageSoundPrev.Play();
                    }
                    return;
                }
                if (gesture.swipe == HedgehogTeam.EasyTouch.EasyTouch.SwipeDirection.Left)
                {
                    int prev_page = this.CurrentPage;
                    NextClick();
                    if (prev_page != CurrentPage && pageSoundNext)
                    {
                        pageSoundNext.Play();
                    }
                        
                    return;
                }
            }
        }
    }
}
