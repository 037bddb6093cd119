using UnityEngine;
using Adv;

namespace ZENNOTO {

	public class TuturialSwitch : MonoBehaviour
	{
		public advAction TutorialSwitchAction;

		// Use this for initialization
		void Start ()
		{
            if (TutorialSwitchAction == null)
                Debug.LogError("TutorialSwitchAction not selected!");
		}
		
		/// <summary>
		/// The switch action flips its flag in OnExecuted, so clearing it first leaves the action
		/// executed, which turns the tutorial on.
		/// </summary>
		public void TutorialOn()
		{
			if(TutorialSwitchAction) {
				TutorialSwitchAction.SetExecuted(false);
				TutorialSwitchAction.OnExecuted();
			}
		}

		/// <summary>
		/// This mirrors TutorialOn: the flag is set before OnExecuted flips it, so the action ends
		/// not executed and the tutorial is off.
		/// </summary>
		public void TutorialOff()
		{
			if(TutorialSwitchAction) {
				TutorialSwitchAction.SetExecuted(true);
				TutorialSwitchAction.OnExecuted();
			}
		}
	}
}
