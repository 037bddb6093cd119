/*
 * Shows a tutorial panel through GameManager for a text ID and finishes at once. A positive count
 * uses the overload that also takes count and isLoop. Otherwise the text ID is the only argument.
 */
using PRIRATIX;
using UnityEngine;

namespace PRIRATIX{

    public class SequenceEvent_ShowTutorialPanel : SequenceEventBase
    {
        public string TextID = string.Empty;
        public int count;
        public bool isLoop = true;
       
        public SequenceEvent_ShowTutorialPanel()
            : base()
        {
        }

        public SequenceEvent_ShowTutorialPanel(string _textID)
        {
            TextID = _textID;
        }

        public override bool Ready()
        {
            return true;
        }

        public override bool Run(SequenceMB _sequence)
        {
            // An empty ID logs an error but still returns true, so the sequence continues. A null
            // ID is not equal to string.Empty and falls through to the else branch.
            if (TextID == string.Empty)
            {
                Debug.LogError("SequenceEvent_ShowTutorialPanel: TextID is not selected!");
            }
            else
            {
                if (count > 0)
                {
                    SingletonMB<GameManager>.Instance.ShowTutorialPanel(TextID, count, isLoop);
                }
                else
                {
                    // With count at zero or below, isLoop is not passed on.
                    SingletonMB<GameManager>.Instance.ShowTutorialPanel(TextID);
                }
            }
            return true;
        }

    }

}
