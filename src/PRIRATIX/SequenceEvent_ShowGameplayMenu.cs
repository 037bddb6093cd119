/*
 * Shows a gameplay menu scene through advGameplayMenuManager. Run returns true, so the sequence
 * moves on next frame without waiting for the menu to close.
 */
using PRIRATIX;
using Adv;

namespace PRIRATIX
{

    public class SequenceEvent_ShowGameplayMenu : SequenceEventBase
    {

        public string MenuSceneName = string.Empty;

        public SequenceEvent_ShowGameplayMenu()
            : base()
        {
        }

        public SequenceEvent_ShowGameplayMenu(string _menuSceneName)
        {
            MenuSceneName = _menuSceneName;
        }

        public override bool Ready()
        {
            return true;
        }

        public override bool Run(SequenceMB _sequence)
        {
            SingletonMB<advGameplayMenuManager>.Instance.ShowGameplayMenu(MenuSceneName, null, false, true);

            return true;
        }

    }

}
