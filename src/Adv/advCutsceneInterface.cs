/*
 * Controls when the cutscene skip button appears. Start takes the hide setting and the click and
 * time thresholds from the cutscene, which is looked up in the scene if not assigned, and falls
 * back to this component's own fields when there is none. If hiding is on and no gamepad is
 * enabled, the skip button starts hidden and a screen-wide button is shown. The skip button then
 * appears after a timer or a number of screen clicks, and the screen button is hidden. Activating
 * a gamepad cancels the timer and shows the skip button at once. The cursor is hidden while a
 * gamepad is in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;

namespace Adv
{
	public class advCutsceneInterface : MonoBehaviour 
	{
		[Tooltip("Кнопка скип для пропуска катсцены.")]
		public advCutsceneSkipButton SkipButton;
		[Tooltip("Кнопка, при клике на которую показывается кнопка скип.")]
		public GameObject ScreenButton;
		public advCutscene Cutscene;

		private bool bHideSkip;

		[Tooltip("Прятать кнопку скипа. Она будет показываться только при клике на экран.")]
		public bool HideSkipButton = true;
	    /// <summary>
	    /// These defaults apply only when no cutscene is found; otherwise Start overwrites both.
	    /// </summary>
	    private int ShowSkipAfterClicks = 1;
	    private float ShowSkipAfterSeconds = 10;

        private void Start()
        {
			if(Cutscene == null)
			{
				Cutscene = FindObjectOfType<advCutscene>();
			}
            bHideSkip = Cutscene ? Cutscene.HideSkipButton : HideSkipButton;
            if (Cutscene)
            {
                ShowSkipAfterClicks = Cutscene.ShowSkipAfterClicks;
                ShowSkipAfterSeconds = Cutscene.ShowSkipAfterSeconds;
            }

            // With a gamepad enabled, the else branch shows the skip button immediately and hides
            // the screen button.
            if (bHideSkip && !GamepadManager.Instance.IsGamepadEnabled)
			{
				if(SkipButton)
				{
					SkipButton.gameObject.SetActive(false);
				}
				StartCoroutine(ShowSkipButtonAfterSeconds(ShowSkipAfterSeconds));
				if(ScreenButton)
				{
					ScreenButton.SetActive(true);
				}
            }
            else
            {
                if(SkipButton)
                {
                    SkipButton.gameObject.SetActive(true);
                }
                if (ScreenButton)
                {
                    ScreenButton.SetActive(false);
                }
            }
			if (GamepadManager.Instance.IsGamepadEnabled)
			{
				PlayerCursor.SetVisible(false, gameObject);
			}
			GamepadManager.OnActivate += OnGamepadActivate;
		}

        void OnDestroy()
		{
			if (GamepadManager.Instance.IsGamepadEnabled)
			{
				PlayerCursor.SetVisible(true, gameObject);
			}
			GamepadManager.OnActivate -= OnGamepadActivate;
		}

		void OnGamepadActivate(bool bActive)
		{
			PlayerCursor.SetVisible(!bActive, gameObject);
			// Cancels the pending ShowSkipButtonAfterSeconds, so the timer can no longer hide the
			// screen button later.
			StopAllCoroutines();
			if (SkipButton)
			{
				SkipButton.gameObject.SetActive(true);
			}
		}

        IEnumerator ShowSkipButtonAfterSeconds(float timeInSeconds)
        {
			yield return new WaitForSeconds(timeInSeconds);
			if (SkipButton && !SkipButton.gameObject.activeSelf)
            {
				SkipButton.gameObject.SetActive(true);
            }
			if (ScreenButton)
			{
				ScreenButton.SetActive(false);
			}
		}

		public void OnScreenClick()
        {
			if(bHideSkip && SkipButton)
			{
				// Pre-decrement: with a threshold of 1 the first click reaches 0, and with 3 the
				// third does. Later clicks go below zero, so this branch runs only once.
				if (--ShowSkipAfterClicks == 0)
				{
					if (!SkipButton.gameObject.activeSelf)
					{
						SkipButton.gameObject.SetActive(true);
					}
					if (ScreenButton)
					{
						ScreenButton.SetActive(false);
					}
				}
			}
		}
	}
}
