/*
 * Starts a cutscene through GameManager and holds the sequence until that cutscene ends. Run
 * returns false and subscribes to the static cutscene-end broadcast. When a cutscene whose root
 * object is named cutsceneName ends, the handler calls EventEnd on the stored runner and
 * unsubscribes. Ends of other cutscenes are ignored.
 */
using PRIRATIX;
using UnityEngine;

namespace PRIRATIX
{

    public class SequenceEvent_RunCutscene : SequenceEventBase
    {

        public string cutsceneName = string.Empty;
        public bool bFader = true;
        /// <summary>
        /// Kept from Run so the end callback knows which runner to resume.
        /// </summary>
        private SequenceMB sequence;

        public SequenceEvent_RunCutscene()
            : base()
        {
        }

        public SequenceEvent_RunCutscene(string _sceneName, bool _bFader = true)
        {
            cutsceneName = _sceneName;
            bFader = _bFader;
        }

        /// <summary>
        /// Builds the asset with ScriptableObject.CreateInstance and then sets the fields.
        /// </summary>
        public static SequenceEvent_RunCutscene Create(string _sceneName, bool _bFader = true)
        {
            SequenceEvent_RunCutscene asset = ScriptableObject.CreateInstance<SequenceEvent_RunCutscene>();
            asset.cutsceneName = _sceneName;
            asset.bFader = _bFader;

            return asset;
        }


        public override bool Ready()
        {
            return true;
        }

        public override bool Run(SequenceMB _sequence)
        {
            SingletonMB<GameManager>.Instance.StartCutscene(cutsceneName, bFader);
            sequence = _sequence;

            Adv.advCutscene.OnCutsceneEndBroadcast += OnCutsceneEnd;

            return false;
        }
        public void OnCutsceneEnd(Adv.advCutscene _cutscene, bool isSkip)
        {
            // Matched by root transform name. isSkip is ignored, so a skipped cutscene ends the
            // step just as a finished one does.
            if (_cutscene != null && _cutscene.transform.root.name == cutsceneName)
            {
                if (sequence != null)
                {
                    sequence.EventEnd(this);
                }
                // Unsubscribes only on a match, so the handler keeps listening through unrelated
                // cutscenes.
                Adv.advCutscene.OnCutsceneEndBroadcast -= OnCutsceneEnd;
            }
        }


    }

}
