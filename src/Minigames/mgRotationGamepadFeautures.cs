/*
 * Hides the listed rotation buttons while a gamepad is in use and shows them otherwise. This
 * happens only when the application has gamepad support. Visibility is reapplied on gamepad
 * activation and one frame after each finished adventure action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PRIRATIX;
using Adv;

namespace Minigames
{
	public class mgRotationGamepadFeautures : MonoBehaviour
	{
		public List<mgRotationButton> RotationButtons = new List<mgRotationButton>();
		void Start()
		{
			if (gzApplication.IsGamepadEnabled())
			{
				GamepadManager.OnActivate += OnGamepadActivate;
				advActionsManager.OnActionExecuteFinish += OnActionExecuteFinish;
				SetRotationButtonsEnabled(!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled);
			}
		}

		void OnDestroy()
		{
			// The same condition as in Start keeps subscribing and unsubscribing paired.
			if (gzApplication.IsGamepadEnabled())
			{
				GamepadManager.OnActivate -= OnGamepadActivate;
				advActionsManager.OnActionExecuteFinish -= OnActionExecuteFinish;
			}
		}

		void OnGamepadActivate(bool bActive)
		{
			SetRotationButtonsEnabled(!bActive);
		}

		void OnActionExecuteFinish(advAction action)
		{
			StartCoroutine(DelayedUpdateRotationButtons());
		}

		void SetRotationButtonsEnabled(bool enabled)
		{
			foreach(var btn in RotationButtons)
			{
				var spriteState = btn.GetComponent<advSpriteState>();
				// Buttons whose advSpriteState is not visible are left untouched, so hidden
				// buttons are never revealed here.
				if (!spriteState || spriteState.IsVisible())
					btn.gameObject.SetActive(enabled);
			}
		}

		IEnumerator DelayedUpdateRotationButtons()
		{
			yield return null;
			SetRotationButtonsEnabled(!SingletonMB<GamepadManager>.Instance.IsGamepadEnabled);
		}
	}
}
