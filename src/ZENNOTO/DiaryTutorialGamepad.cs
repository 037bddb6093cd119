/*
 * Resumes the diary tutorial at stage 1 shortly after start when a gamepad is enabled, the
 * difficulty is not Expert, and saved local flags show the tutorial was started but not yet
 * continued; it then saves a flag so this happens only once. While the component lives, a click on
 * a collection mode moves a running tutorial from stage 1 to the next stage. Destroying the
 * component closes any tutorial that is running.
 */
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

using UnityEngine;

namespace ZENNOTO
{
    public class DiaryTutorialGamepad : MonoBehaviour
    {
        private void Start()
        {
            if (SingletonMB<GamepadManager>.Instance.IsGamepadEnabled && SingletonMB<GameManager>.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert)
            {
                if (Profile.IsLocalVarExist("DiaryTutorialStarted", "Gate_Gate"))
                {
                    if (Profile.IsLocalVarExist("DiaryTutorialContinued", "Gate_Gate") == false)
                    {
                        StartCoroutine(WaitAndShowTutorial("Diary", 0.2f));
                    }
                }
            }
            // Subscribed whether or not the tutorial was resumed; OnDestroy removes the
            // subscription.
            CollectionMode.OnModeClick += HandleOnModeClick;
        }

        private void OnDestroy()
        {
            if (TutorialsManager.GetInstance().IsTutorialStarted())
            {
                TutorialsManager.GetInstance().TutorialClose();
            }
            CollectionMode.OnModeClick -= HandleOnModeClick;
        }

        private IEnumerator WaitAndShowTutorial(string tutName, float waitTimeInSeconds)
        {
            yield return new WaitForSeconds(waitTimeInSeconds);
            TutorialsManager.GetInstance().TutorialStartAtStage(tutName, 1);
            // The flag is saved only after the wait, so if the object is destroyed within the 0.2
            // seconds the coroutine stops and the tutorial resumes again next time.
            Profile.SaveLocalVar<bool>("DiaryTutorialContinued", true, "Gate_Gate");
        }

        private void HandleOnModeClick(CollectionMode mode)
        {
            if (TutorialsManager.GetInstance().IsTutorialStarted())
            {
                if (TutorialsManager.GetInstance().TutorialCurrentStage() == 1)
                {
                    TutorialsManager.GetInstance().TutorialNextStage();
                }
            }
        }
    }
}
