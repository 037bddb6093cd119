/*
 * Button that, on click, builds and runs a sequence: play a cutscene, then load two bonus panels.
 */
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    /// <summary>
    /// Конкретная кнопка.
    /// </summary>
    public class BloodyIntroductionButton : ButtonBase
    {
        /// <summary>
        /// Scene name passed to the cutscene event; it can be changed in the inspector.
        /// </summary>
        public string SceneName = "Main_Bloody_Introduction";

        /// <summary>
        /// При нажатии
        /// </summary>
        protected override void OnClick()
        {
            var sequence = ScriptableObject.CreateInstance<Sequence>();
            if (sequence)
            {
                // The events run in the order added: the cutscene first, then the Bonus_Materials
                // panel, then the Deleted_Scenes panel, each with its own flag set.
                sequence.AddSequenceEvent(SequenceEvent_RunCutscene.Create(SceneName, true));
                sequence.AddSequenceEvent(SequenceEvent_LoadPanel.Create("Bonus_Materials", false, true, false));
                sequence.AddSequenceEvent(SequenceEvent_LoadPanel.Create("Deleted_Scenes", false, false, false));
            
                var sequeceMB = SequenceMB.Create(sequence);
                if (sequeceMB)
                {
                    sequeceMB.Run();
                }
            }
        }
    }
}
