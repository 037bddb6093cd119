/*
 * When the minigame is activated, it first runs the base setup, then asks each switch's
 * Mothers_Burial_Switch to reconcile its action with the switch state. Switches without that
 * component are skipped.
 */
using UnityEngine;
using Minigames;

namespace ZENNOTO {
	public class MothersBurialController : SwitchController
	{

		public override void SetMinigameActive(bool bActive)
		{
			base.SetMinigameActive(bActive);

            if(bActive) {
                foreach(Switch s in Switches) {
                    Mothers_Burial_Switch mbSwitch = s.GetComponent<Mothers_Burial_Switch>();
                    if(mbSwitch) {
                        mbSwitch.CheckSwitchState();
                    }
                }
            }
		}
	}
}
