/*
 * Extends mgPassword so that a wrong code also resets a SwitchController's switches. CheckWictory
 * starts a coroutine at the first mismatched position, which disables every switch and waits
 * TurnOffTime. It then plays the wrong-input effects, calls SwitchState(true) on each switch in
 * its right state, and re-enables them. The inherited CheckWinState then clears the entry and
 * reports the loss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames {
     
    public class mgPasswordSwitches : mgPassword {

        public PRIRATIX.gzEffect OnWrongEffect;
        public PRIRATIX.gzEffect OnWrongEffect_EachSwitch;

        protected SwitchController switchController;
        protected List<Switch> Switches;

        [Tooltip("Время, после которого свитчи выключатся после неправильного ввода.")]
        public float TurnOffTime = 0.5f;

        #region MON


        void Awake() {

            switchController = GetComponent<SwitchController>();
            // Switches is filled only when a SwitchController sits on this object.
            if(switchController) {
                Switches = switchController.Switches;
            }
            base.Awake();
        }
        #endregion

        /// <summary>
        /// Проверить выигрышную комбинацию.
        /// </summary>
        protected override bool CheckWictory() {
            for (int i = 0; i < CodeLength; ++i) {
                if (EnteredCodeVector[i] != ValidCodeVector[i]) {
                    // The switch reset starts once per check, at the first mismatch, and runs
                    // alongside the inherited reset of the entered digits.
                    StartCoroutine(TurnSwitchesOff());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This method wiill be launched, if user entered wrong code. Wait n seconds and switching switches again.
        /// </summary>
        private IEnumerator TurnSwitchesOff() {
            foreach (Switch sw in Switches) {
                sw.SetEnabled(false);
            }

            yield return new WaitForSeconds(TurnOffTime);

            if (OnWrongEffect != null) {
                PRIRATIX.gzEffect.InstantiateEffect(OnWrongEffect, transform, false, true);
            }
            
            foreach (Switch sw in Switches) {
                // Only switches in their right state are switched, each with its own effect placed
                // at that switch's transform.
                if (sw.IsInRightState) {
                   sw.SwitchState(true);
                    if (OnWrongEffect_EachSwitch != null) {
                        PRIRATIX.gzEffect.InstantiateEffect(OnWrongEffect_EachSwitch, sw.transform, true, true);
                    }
                }
            }

            foreach (Switch sw in Switches) {
                sw.SetEnabled(true);
            }
        }
    }

}
