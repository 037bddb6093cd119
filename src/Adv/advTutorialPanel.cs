/*
 * Shows a timed, localized hint panel. Create instantiates the UIRoot_HINT prefab from Resources,
 * caching the loaded asset, parents it under the current level and returns its advTutorialPanel.
 * SetText localizes the term through I2 Localize and restarts a countdown coroutine, which after
 * tutorialStandTime seconds of unpaused time calls Close. Close disables the tween object's
 * collider, plays its position tween backwards and destroys the panel once the tween ends.
 */
using UnityEngine;
using System.Collections;
using Adv;
using PRIRATIX;

namespace Adv
{
    //---------------------------------------------------------------------
    public class advTutorialPanel : MonoBehaviour
    {
        public string text = string.Empty;
        public float tutorialStandTime = 4f;
        public GameObject textObject = null;
        public GameObject tweenObject = null;
        /// <summary>
        /// Countdown length, copied from tutorialStandTime each time text is set.
        /// </summary>
        private float tutorialTime = 0.0f;

        /// <summary>
        /// Kept so a new SetText stops the running countdown instead of running two.
        /// </summary>
        protected Coroutine TimeCountCoroutine = null;

        /// <summary>
        /// Set once Close has begun; the object is destroyed after the tween duration.
        /// </summary>
        private bool _isClosing = false;
        public bool IsClosing { get { return _isClosing; } }

        void Start()
        {
        }

        /// <summary>
        /// Prefab asset shared by all panels, loaded on the first Create only.
        /// </summary>
        static Object HintPrefabLoaded = null;
        
        //---------------------------------------------------------------------
        public static advTutorialPanel Create()
        {
            advTutorialPanel tutorialPanel = null;

            RootObject currentLevel = SingletonMB<GameManager>.Instance.GetCurrentLevel();
            
            // Загружаем панель в текущую сцену.
            if (HintPrefabLoaded == null)
                HintPrefabLoaded = Resources.Load("UIRoot_HINT");

            GameObject prefab = Instantiate(HintPrefabLoaded) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("ShowTutorialPanel: Can't create object for tutorial panel from prefab!");

                return null;
            }
            prefab.transform.parent = currentLevel.transform;
            
            // If the component is missing, an error is logged and null returned while the
            // instantiated object stays in the scene.
            tutorialPanel = prefab.GetComponent<advTutorialPanel>();
            if (tutorialPanel == null)
            {
                Debug.LogError("ShowTutorialPanel: prefab for tutorial panel must contains <advTutorialPanel> component!");
            }
            return tutorialPanel;
        }

        //---------------------------------------------------------------------
        IEnumerator TimeCount()
        {
            // Counting starts only after the current frame has finished rendering.
            yield return new WaitForEndOfFrame();
            // A zero or negative stand time closes at the end of the first frame.
            if (tutorialTime > 0)
            {
                float counter = tutorialTime;
                while (counter > 0)
                {
                    // Paused time is not counted: with the default 4 seconds at 60 fps the panel
                    // closes after about 240 unpaused frames.
                    if (!gzApplication.IsPaused)
                        counter -= Time.deltaTime;

                    yield return null;
                }
                Close();
            }
            else
            {
                Close();
            }
        }
        
        //---------------------------------------------------------------------
        public void SetText(string _text)
        {
            text = _text;

            if (textObject == null)
            {
                Debug.LogError("advTutorialPanel: textObject == null. Select in prefab!");
                return;
            }

            // Локализуем и устанавливаем текст...
			I2.Loc.Localize localizeText = textObject.GetComponent<I2.Loc.Localize>();
            if (localizeText == null)
            {
                Debug.LogError("advTutorialPanel: <I2.Loc.Localize> component not found in " + textObject.name);
                return;
            }
            else
            {
				localizeText.SetTerm(text, null);
				localizeText.OnLocalize(true);
                // Each new text restarts the full stand time.
                tutorialTime = tutorialStandTime;

                if (TimeCountCoroutine != null)
                {
                    StopCoroutine(TimeCountCoroutine);
                }
                TimeCountCoroutine = StartCoroutine(TimeCount());
            }
        }

        //---------------------------------------------------------------------
        public void Close()
        {
            Collider Box = tweenObject.GetComponent<Collider>();
            // The enabled collider is the guard: the first Close disables it, so any later call
            // does nothing.
            if (Box.enabled) //закрываем панель только один раз
            {
                Box.enabled = false;
                TweenPosition tween = ((TweenPosition)tweenObject.GetComponent(typeof(TweenPosition)));
                tween.PlayReverse();
                // Destruction waits for the tween duration so the reverse animation plays out.
                DestroyObject(gameObject, tween.duration);
                _isClosing = true;
            }
        }
    }
}
