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
		/// Clearing the executed flag and then firing OnExecuted makes listeners see the tutorial
		/// action as not done, which turns the tutorial on.
		/// </summary>
		public void TutorialOn()
		{
			if(TutorialSwitchAction) {
				TutorialSwitchAction.SetExecuted(false);
				TutorialSwitchAction.OnExecuted();
			}
		}

		/// <summary>
		/// This mirrors TutorialOn: the flag is set to executed before OnExecuted fires, so
		/// listeners see the tutorial as finished.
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
