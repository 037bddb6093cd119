/*
 * Starts a level through GameManager and holds the sequence until that level activates. Run
 * returns false and subscribes to GameManager.OnLevelActivated. When a level whose name equals
 * levelName is activated, the handler calls EventEnd on the stored runner and unsubscribes.
 * Activations of other levels are ignored.
 */
using PRIRATIX;
using UnityEngine;

namespace PRIRATIX
{

    public class SequenceEvent_RunLevel : SequenceEventBase
    {

        /// <summary>
        /// Passed unchanged to StartLevel together with bFader, bZoom and bUnloadAllPanels.
        /// </summary>
        public string levelName = string.Empty;
        public bool bFader = true;
        public bool bZoom;
        public bool bUnloadAllPanels = true;

        private SequenceMB sequence;

        public SequenceEvent_RunLevel()
            : base()
        {
        }

        public SequenceEvent_RunLevel(string _sceneName, bool _bFader, bool _bZoom, bool _bUnloadAllPanels)
        {
            levelName = _sceneName;
            bFader = _bFader;
            bZoom = _bZoom;
            bUnloadAllPanels = _bUnloadAllPanels;
        }

        /// <summary>
        /// Builds the asset with ScriptableObject.CreateInstance and copies all four settings into
        /// it.
        /// </summary>
        public static SequenceEvent_RunLevel Create(string _sceneName, bool _bFader, bool _bZoom, bool _bUnloadAllPanels)
        {
            SequenceEvent_RunLevel asset = ScriptableObject.CreateInstance<SequenceEvent_RunLevel>();
            asset.levelName = _sceneName;
            asset.bFader = _bFader;
            asset.bZoom = _bZoom;
            asset.bUnloadAllPanels = _bUnloadAllPanels;

            return asset;
        }


        public override bool Ready()
        {
            return true;
        }

        public override bool Run(SequenceMB _sequence)
        {
            SingletonMB<GameManager>.Instance.StartLevel(levelName, bFader, bZoom, bUnloadAllPanels);
            GameManager.OnLevelActivated += OnLevelStart;
            sequence = _sequence;

            return false;
        }

        /// <summary>
        /// The bZoom parameter hides the field of the same name and is not read here.
        /// </summary>
        private void OnLevelStart(RootObject level, bool bZoom)
        {
            if (level != null && level.name == levelName)
            {
                if (sequence != null)
                {
                    sequence.EventEnd(this);
                }
                // Unsubscribes only once the matching level arrives, so other level activations
                // leave the handler in place.
                GameManager.OnLevelActivated -= OnLevelStart;
            }
        }

    }

}
