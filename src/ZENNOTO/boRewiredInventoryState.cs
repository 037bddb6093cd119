/*
 * Shows either the mouse inventory or the gamepad inventory and hides the other. The choice
 * follows whether the gamepad is enabled at start, and then each later activation event.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    public class boRewiredInventoryState : MonoBehaviour
    {
        public GameObject MouseInventory;
        public GameObject GamepadInventory;

        public boRewiredInventoryState()
        {

        }

        private void Start()
        {
            SetState(SingletonMB<GamepadManager>.Instance.IsGamepadEnabled);
            GamepadManager.OnActivate += OnRewiredActivate;
        }

        private void OnDestroy()
        {
            GamepadManager.OnActivate -= OnRewiredActivate;
        }

        private void OnRewiredActivate(bool bRewiredActive)
        {
            SetState(bRewiredActive);
        }

        /// <summary>
        /// Either object may be unassigned; each one is handled on its own.
        /// </summary>
        private void SetState(bool bRewiredActive)
        {
            if (MouseInventory)
            {
                bool newState = !bRewiredActive;
                if (MouseInventory.activeSelf != newState)
                {
                    MouseInventory.SetActive(newState);
                }
            }

            if (GamepadInventory)
            {
                bool newState = bRewiredActive;
                if (GamepadInventory.activeSelf != newState)
                {
                    GamepadInventory.SetActive(newState);
                }
            }
        }
    }
}
