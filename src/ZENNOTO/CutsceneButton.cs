/*
 * On click, builds a three-event sequence at runtime and runs it through SequenceMB: play the
 * SceneName cutscene, then load the "Bonus_Materials" and "BonusMaterials_Cutscenes" panels.
 */
using PRIRATIX;
using UnityEngine;

namespace ZENNOTO {
	
	public class CutsceneButton : ButtonBase {

		private bool m_LoadOnce=false;
		public string SceneName = string.Empty;

		protected override void OnClick () {
            // The flag is set before building the sequence, so any later click does nothing, even
            // if creating the sequence failed.
            if (m_LoadOnce) {
                return;
            }
            m_LoadOnce = true;

			Sequence seq = ScriptableObject.CreateInstance<Sequence>();
			if (seq) {
				seq.AddSequenceEvent (SequenceEvent_RunCutscene.Create (SceneName, true));
				seq.AddSequenceEvent (SequenceEvent_LoadPanel.Create ("Bonus_Materials", false, true, false));
				seq.AddSequenceEvent (SequenceEvent_LoadPanel.Create ("BonusMaterials_Cutscenes", false, false, false));				
				SequenceMB sequence = SequenceMB.Create (seq);
				if (sequence) {
					sequence.Run ();
				}
			}
		}
	}
}
