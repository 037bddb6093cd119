/*
 * On entering the living room outside Expert difficulty, starts the hidden-object tutorial at
 * stage 0 if the aquarium HO action named by the two fields exists and has not executed. It then
 * saves "HOTutorialShown", so this happens at most once.
 */
using UnityEngine;

using Adv;
using PRIRATIX;

namespace ZENNOTO {
	public class SistersLivingroom : MonoBehaviour
	{
		public string Sisters_Aquarium_HO_Action = string.Empty;
        public string Sisters_Aquarium_HO_Scene = string.Empty;
		// Use this for initialization
		void Start ()
		{
			if (GameManager.Instance.GetDifficulty() != GameManager.GameDifficulty.Expert) {
				advAction Sisters_HO_Action = advActionsManager.GetInstance ().GetAction (Sisters_Aquarium_HO_Scene, Sisters_Aquarium_HO_Action);
				// A null action lookup skips the tutorial without saving the flag.
				if (Sisters_HO_Action && !Sisters_HO_Action.IsExecuted () && !Profile.IsLocalVarExist ("HOTutorialShown", "Sisters_Livingroom")) {
					TutorialsManager.GetInstance ().TutorialStartAtStage ("HiddenObject", 0);
					Profile.SaveLocalVar<bool> ("HOTutorialShown", true, "Sisters_Livingroom");
				}
			}
		}
	}
}
