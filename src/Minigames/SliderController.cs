/*
 * Judges a set of PuzzleSliders as one minigame. A win needs each listed slider on target, and an
 * empty list counts as a win.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Minigames
{
    public class SliderController : MinigameController
    {
        public List<PuzzleSlider> Sliders;

        protected void Start()
        {
            base.Start();

            foreach (PuzzleSlider s in Sliders)
            {
                s.OnMoveEnd += sl_OnMoveEnd;
                // Both events can fire for one move, and each queues its own check, deferred by
                // one frame through a coroutine.
                s.OnRightPosition += sl_OnMoveEnd;
            }
        }

        void sl_OnMoveEnd(PuzzleSlider sl)
        {
            StartCoroutine(DeleyedCheckForWin());
        }

        private System.Collections.IEnumerator DeleyedCheckForWin()
        {
            yield return null;
            CheckWinState();
        }

        /// <summary>
        /// Passes activity to each slider, which keeps its drag off if it is locked on target.
        /// </summary>
        public override void SetMinigameActive(bool bActive)
        {
            foreach (PuzzleSlider s in Sliders)
            {
                s.SetEnabled(bActive);
            }
        }

        protected override void CheckWinState()
        {
            if (!IsActive()) return;

            bool WinState = true;
            foreach (PuzzleSlider s in Sliders)
            {
                if (!s.IsInTargetPosition())
                {
                    WinState = false;
                    break;
                }
            }
            SetWinState(WinState);
        }
    }
}
