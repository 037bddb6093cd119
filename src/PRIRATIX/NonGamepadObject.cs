/*
 * Shows its GameObject only while the gamepad is off, the inverse of GamepadObject; subscribing in
 * Start and OnDestroy keeps OnActivate reaching it while hidden, so it can reappear.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class NonGamepadObject : MonoBehaviour
	{
		void Start()
		{
			SetState(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled);
			GamepadManager.OnActivate += OnRewiredActivate;
		}

		void OnDestroy()
		{
			GamepadManager.OnActivate -= OnRewiredActivate;
		}

		void OnRewiredActivate(bool bRewiredActive)
		{
			SetState(bRewiredActive);
		}

		void SetState(bool bRewiredActive)
		{
			bool bActive = !bRewiredActive;
			
			if(bActive != gameObject.activeSelf)
				gameObject.SetActive(bActive);
		}
	}
}
