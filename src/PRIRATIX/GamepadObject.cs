/*
 * Shows its GameObject only while the gamepad is on: it reads GamepadManager at Start, then
 * follows OnActivate, and subscribing outside OnEnable lets a hidden object still hear the
 * broadcast that reshows it.
 */
using UnityEngine;

namespace PRIRATIX
{
	public class GamepadObject : MonoBehaviour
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
			bool bActive = bRewiredActive;
			
			if(bActive != gameObject.activeSelf)
				gameObject.SetActive(bActive);
		}
	}
}
