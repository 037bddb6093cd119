/*
 * Treats a set of Switches as one minigame. Each state change queues a win check one frame later,
 * and the game is won when each switch with RightStateCheck on is in its right state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames
{
    public class SwitchController : MinigameController
    {
        public List<Switch> Switches;

        protected void Start()
        {
            base.Start();

            foreach (Switch sw in Switches)
            {
                sw.OnSwitchRightState += sw_OnSwitchStateChanged;
                sw.OnSwitchStateChanged += sw_OnSwitchStateChanged;
            }
        }

        void sw_OnSwitchStateChanged(Switch _switch)
        {
            StartCoroutine(DeleyedCheckForWin());
        }

        private System.Collections.IEnumerator DeleyedCheckForWin()
        {
            yield return null;
            CheckWinState();
        }

        /// <summary>
        /// Passes activity on; each switch keeps clicks off if it is locked in its right state.
        /// </summary>
        public override void SetMinigameActive(bool bActive)
        {
            foreach (Switch sw in Switches)
            {
                sw.SetEnabled(bActive);
            }
        }

        /// <summary>
        /// Switches with RightStateCheck off never block the win, and an empty list wins.
        /// </summary>
        protected override void CheckWinState()
        {
            bool WinState = true;
            
            if (!IsActive()) return;

            foreach (Switch sw in Switches)
            {
                if (sw.RightStateCheck && !sw.IsInRightState)
                {
                    WinState = false;
                    break;
                }
            }
            SetWinState(WinState);
        }
    }
}
