/*
 * Shows the Mobile_LongTouch and IntroDoor tutorials in turn when interactive help is on and the
 * difficulty is not Expert. If IntroDoor has not ended, Awake marks the action of every
 * advActionMB in the scene as not executed, so the door starts in its initial state. Start shows
 * whichever of the two is still pending after half a second; closing Mobile_LongTouch queues
 * IntroDoor, and a long touch ends Mobile_LongTouch while it runs. Handlers are attached in Start
 * and detached in OnDestroy under the same difficulty check.
 */
using UnityEngine;
using System.Collections;
using Adv;
using PRIRATIX;


public class IntroDoor : MonoBehaviour
{
    void Awake()
    {
        if(SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
        {
            bool bInteractiveHelp = Profile.LoadGlobalVar<bool>("InteractiveHelp", false);
            bool bTutorialStarted = TutorialsManager.GetInstance().IsTutorialEnded("IntroDoor");
            if (bInteractiveHelp && !bTutorialStarted)
            {
                advActionMB[] list_ = FindObjectsOfType<advActionMB>();
                foreach (advActionMB item in list_)
                {
                    if (item.Action != null)
                    {
                        item.Action.SetExecuted(false);
                    }
                }
            }
        }
    }
    void Start()
    {
        if (SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
        {
            TutorialsManager.OnTutorialClose += HandleOnTutorialClose;
            LongTouchObject.OnLongTouchStartBroadcast += HandleOnLongTouchStartBroadcast;
            bool bInteractiveHelp = Profile.LoadGlobalVar<bool>("InteractiveHelp", false);
            if (bInteractiveHelp)
            {
                bool bTutorialEnded = TutorialsManager.GetInstance().IsTutorialEnded("Mobile_LongTouch");
                if (!bTutorialEnded)
                {
                    StartCoroutine(DelayedShowTutorial("Mobile_LongTouch", 0.5f));
                }
                else
                {
                    bTutorialEnded = TutorialsManager.GetInstance().IsTutorialEnded("IntroDoor");
                    if (!bTutorialEnded)
                    {
                        StartCoroutine(DelayedShowTutorial("IntroDoor", 0.5f));
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        // Matches the check in Start, where Expert attaches no handlers.
        if (SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
        {
            TutorialsManager.OnTutorialClose -= HandleOnTutorialClose;
            LongTouchObject.OnLongTouchStartBroadcast -= HandleOnLongTouchStartBroadcast;
            // Closes any open tutorial so one started here is not left running after this object
            // goes.
            TutorialsManager.GetInstance().TutorialClose();
        }
    }

    void HandleOnTutorialClose(Tutorial tutorial)
    {
        if (tutorial.TutorialName == "Mobile_LongTouch")
        {
            StartCoroutine(DelayedShowTutorial("IntroDoor", 0.5f));
        }
    }

    void HandleOnLongTouchStartBroadcast(LongTouchObject obj)
    {
        // Ending is limited to while Mobile_LongTouch runs, so long touches during IntroDoor leave
        // it alone.
        if (TutorialsManager.GetInstance().IsTutorialStarted("Mobile_LongTouch"))
        {
            TutorialsManager.GetInstance().TutorialEnd();
        }
    }

    IEnumerator DelayedShowTutorial(string tutName, float delayInSeconds)
    {
        yield return new WaitForSeconds(delayInSeconds);
        TutorialsManager.GetInstance().TutorialStart(tutName);
    }
}
