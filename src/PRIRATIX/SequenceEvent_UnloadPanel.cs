/*
 * Unloads the named scene through the SceneManager singleton and finishes at once, so the sequence
 * moves on next frame.
 */
using PRIRATIX;

namespace PRIRATIX
{

    public class SequenceEvent_UnloadPanel : SequenceEventBase
    {

        public string sceneName = string.Empty;

        public SequenceEvent_UnloadPanel()
            : base()
        {
        }

        public SequenceEvent_UnloadPanel(string _sceneName)
        {
            sceneName = _sceneName;
        }


        public override bool Ready()
        {
            return true;
        }

        public override bool Run(SequenceMB _sequence)
        {
            SingletonMB<SceneManager>.Instance.UnloadScene(sceneName, false);

            return true;
        }

    }

}
