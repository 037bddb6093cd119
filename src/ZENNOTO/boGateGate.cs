/*
 * Sequences the tutorials shown in the gate scene on difficulties other than Expert. Start shows
 * Mobile_MoveBack until it has ended, then Diary; a local variable under the Gate_Gate key records
 * that Diary was started, so it is not queued again from Start or from the close of
 * Mobile_MoveBack. With a gamepad, closing a zoom while the player holds two or more items starts
 * the InventoryList tutorial once, and after that scrolling the inventory closes any running
 * tutorial. Loading a scene whose name contains Diary closes a running tutorial.
 */
using System.Collections;
using UnityEngine;
using Adv;
using PRIRATIX;

namespace ZENNOTO
{
    public class boGateGate : MonoBehaviour
    {
        void OnEnable()
        {
            SceneManager.OnSceneLoad += OnSceneLoad;
            TutorialsManager.OnTutorialClose += HandleOnTutorialClose;
            boGamepadInventoryScrollBtn.OnInventoryScroll += HandleOnGamepadInventoryScroll;
            GameManager.OnZoomClose += HandleOnZoomClose;
        }

        void OnDisable()
        {
            SceneManager.OnSceneLoad -= OnSceneLoad;
            TutorialsManager.OnTutorialClose -= HandleOnTutorialClose;
            boGamepadInventoryScrollBtn.OnInventoryScroll -= HandleOnGamepadInventoryScroll;
            GameManager.OnZoomClose -= HandleOnZoomClose;
        }

        void Start()
        {
            if (SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
            {
                if (!TutorialsManager.GetInstance().IsTutorialEnded("Mobile_MoveBack"))
                {
                    StartCoroutine(DelayedShowTutorial("Mobile_MoveBack", 0.5f));
                }
                else
                {
                    // Only existence is checked, so the saved value itself does not matter.
                    bool bProcessed = Profile.IsLocalVarExist("DiaryTutorialStarted", "Gate_Gate");
                    if (!bProcessed)
                    {
                        StartCoroutine(DelayedShowTutorial("Diary", 0.5f));
                        // Saved as soon as it is queued, before the delay runs, so a second
                        // trigger within that half second does not queue it twice.
                        Profile.SaveLocalVar("DiaryTutorialStarted", true, "Gate_Gate");
                    }
                }
            }
        }

        void OnDestroy()
        {
            // Closes any open tutorial on destroy, on every difficulty.
            TutorialsManager.GetInstance().TutorialClose();
        }

        void OnSceneLoad(RootObject scene)
        {
            if (scene.name.Contains("Diary") && TutorialsManager.GetInstance().IsTutorialStarted())
            {
                TutorialsManager.GetInstance().TutorialClose();
            }
        }

        IEnumerator DelayedShowTutorial(string tutName, float delayInSeconds)
        {
            yield return new WaitForSeconds(delayInSeconds);
            TutorialsManager.GetInstance().TutorialStart(tutName);
        }

        void ShowInventoryScrollTutorialIfNeed()
        {
            if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled)
            {
                bool bProcessed = Profile.IsLocalVarExist("bInventoryScrollTutorialShown", "Gate_Gate");
                if (!bProcessed)
                {
                    var items = advInventoryManager.GetInstance().GetAllPlayerItems();
                    // A null or single-item inventory skips the tutorial without setting the flag,
                    // so later zoom closes check again.
                    bool bTwoOrMoreItems = items != null && items.Count > 1;
                    if (bTwoOrMoreItems)
                    {
                        StartCoroutine(DelayedShowTutorial("InventoryList", 1.5f));
                        Profile.SaveLocalVar("bInventoryScrollTutorialShown", true, "Gate_Gate");
                    }
                }
            }
        }

        void HandleOnZoomClose(RootObject level)
        {
            if (SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
            {
                ShowInventoryScrollTutorialIfNeed();
            }
        }

        void HandleOnGamepadInventoryScroll()
        {
            bool bProcessed = Profile.IsLocalVarExist("bInventoryScrollTutorialShown", "Gate_Gate");
            // Scrolling closes a tutorial only after the inventory tutorial has been marked shown;
            // earlier scrolls leave any tutorial alone.
            if (bProcessed)
            {
                if (TutorialsManager.GetInstance().IsTutorialStarted())
                {
                    TutorialsManager.GetInstance().TutorialClose();
                }
            }
        }

        void HandleOnTutorialClose(Tutorial tutorial)
        {
            if (tutorial.TutorialName == "Mobile_MoveBack")
            {
                bool bProcessed = Profile.IsLocalVarExist("DiaryTutorialStarted", "Gate_Gate");
                if (!bProcessed)
                {
                    StartCoroutine(DelayedShowTutorial("Diary", 0.5f));
                    Profile.SaveLocalVar("DiaryTutorialStarted", true, "Gate_Gate");
                }
            }
        }
    }
}
