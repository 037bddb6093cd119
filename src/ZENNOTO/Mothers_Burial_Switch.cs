/*
 * Ties an action to a sibling Switch. Reaching the right state executes the action if it has not
 * executed yet, and any state change while the action is executed calls Execute again.
 * CheckSwitchState does the same reconciliation on demand.
 */
using UnityEngine;

using Adv;
using Minigames;

namespace ZENNOTO {
	[RequireComponent(typeof(Switch))]
	public class Mothers_Burial_Switch : MonoBehaviour {
		
		private Switch _switch;
		public advActionMB Action;
		public Mothers_Burial_Switch ()
		{
		}

		void OnEnable()
		{
			_switch = GetComponent<Switch>();

			// Subscribed on every enable and removed in OnDisable, which relies on delegate
			// equality, so the two calls stay paired.
			_switch.OnSwitchRightState += new Switch.SwitchStateChangedHandler(_switch_OnSwitchRightState);
			_switch.OnSwitchStateChanged += new Switch.SwitchStateChangedHandler(_switch_OnSwitchStateChanged);
		}

		void OnDisable()
		{
			_switch = GetComponent<Switch>();

			_switch.OnSwitchRightState -= new Switch.SwitchStateChangedHandler(_switch_OnSwitchRightState);
			_switch.OnSwitchStateChanged -= new Switch.SwitchStateChangedHandler(_switch_OnSwitchStateChanged);
		}
		// Use this for initialization
		void Start () {
		
		}

		void _switch_OnSwitchStateChanged (Switch _switch)
		{
			if (Action.Action.IsExecuted())
			{
				Action.Execute();
			}
		}

		void _switch_OnSwitchRightState (Switch _switch)
		{
			if (Action.Action.IsExecuted () == false)
				Action.Execute();
		}

		public void CheckSwitchState()
		{
			_switch = GetComponent<Switch>();

			// An already executed action first snaps the switch to its right state. The following
			// check then finds the states equal and leaves the action as it is.
			if(Action.Action.IsExecuted() == true) {
				_switch.SetState(_switch.RightState, true);
			} 

            if( _switch.CurrentState == _switch.RightState ) {
                if(Action.Action.IsExecuted() == false) {
					Action.Execute();
				}
            } else {
                if(Action.Action.IsExecuted() == true) {
					Action.Execute();
				}
            }
        }
	}
}
