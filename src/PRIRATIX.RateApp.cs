/*
 * Decides whether to show a rate-the-app panel, tracking progress as a State number in the
 * PlayerPrefs key "RateApp". A check starts only when the game is unlocked, either at Start or
 * when the "IapPurchase" scene unloads, and runs after mDelay seconds. The saved state and sceneId
 * decide whether the "RateApp" panel loads; otherwise the object destroys itself. OnNowClick,
 * OnLateClick and OnNeverClick store the next state.
 */
using UnityEngine;
using System.Collections;


public class RateApp : MonoBehaviour
{
    enum State
    {
        firstRun = 0,
        rated = 1,
        lateScene1 = 2,
        lateScene2 = 3,
        lateScene3 = 4,
        never = 5
    }

    /// <summary>
    /// Static, so the sceneId that triggered the prompt is kept across instances; OnLateClick reads
    /// it to pick the next state.
    /// </summary>
    static int sSceneId = -1;

    private State mState = State.firstRun;
    public int sceneId = -1;
    public float mDelay;
    private bool mStarted = false;

    private IEnumerator CheckOfInit(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (!PlayerPrefs.HasKey("RateApp"))
        {
            mState = State.firstRun;
        }
        else
        {
            mState = (State)PlayerPrefs.GetInt("RateApp", 0);
        }

        // Example: with no saved key the state is firstRun and the prompt shows in any scene; a
        // saved 2 (lateScene1) shows it only where sceneId is 1, and a saved 3 only where sceneId
        // is 2. Every other state falls through to Destroy.
        if (mState == State.firstRun || 
            (mState == State.lateScene1 && sceneId == 1) ||
            (mState == State.lateScene2 && sceneId == 2))
        {
            if (mState != State.never && mState != State.rated)
            {
                sSceneId = sceneId;
                // The postponed state is stored before the panel loads, so closing it without a
                // choice still advances: shown from sceneId 0 it saves 2, from 1 it saves 3, and
                // from 2 it saves 5 (never).
                OnLateClick();
                PRIRATIX.SingletonMB<PRIRATIX.SceneManager>.Instance.LoadPanel("RateApp");
                yield break;
            }
        }
        Object.Destroy(gameObject);
    }

    // Use this for initialization
    void Start ()
    {
        // An instance with sceneId -1 never checks at Start, but the unload handler below can
        // still start a check for it.
        if(sceneId != -1)
        {
            if (PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance)
            {
                if (((PRIRATIX.AndroidIapManager)PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance.GetManager()).GameUnlocked == true)
                {
                    mStarted = true;
                    StartCoroutine(CheckOfInit(mDelay));
                }
            }
        }
    }

    void OnEnable()
    {
        PRIRATIX.SceneManager.OnSceneUnload += HandleOnScenelUnload;
    }

	void HandleOnScenelUnload(PRIRATIX.RootObject level)
    {
        // mStarted stops a later unload of the purchase scene, or one after Start already began a
        // check, from starting a second coroutine.
        if (level.name == "IapPurchase" && mStarted == false)
        {
            if (PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance)
            {
                if (((PRIRATIX.AndroidIapManager)PRIRATIX.SingletonMB<PRIRATIX.IapManager>.Instance.GetManager()).GameUnlocked == true)
                {
                    mStarted = true;
                    StartCoroutine(CheckOfInit(mDelay));
                }
            }
        }
    }

    void OnDisable()
    {
        // clean up events
        PRIRATIX.SceneManager.OnSceneUnload -= HandleOnScenelUnload;
    }
    
    public void OnNowClick()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Sydatia.TrueFear");
        PlayerPrefs.SetInt("RateApp", 1);
    }

    /// <summary>
    /// Maps the triggering scene to the next saved state; any sSceneId other than 0, 1 or 2 leaves
    /// the saved value unchanged.
    /// </summary>
    public void OnLateClick()
    {
        if (sSceneId == 0)
        {
            PlayerPrefs.SetInt("RateApp", 2);
        }
        else if (sSceneId == 1)
        {
            PlayerPrefs.SetInt("RateApp", 3);
        }
        else if (sSceneId == 2)
        {
            PlayerPrefs.SetInt("RateApp", 5);
        }
    }

    public void OnNeverClick()
    {
        PlayerPrefs.SetInt("RateApp", (int)State.never);
    }
}
