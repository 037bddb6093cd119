/*
 * Builds and runs a one-off sequence when RunCutscene is called: first a fixed cutscene, then
 * either a return to the current level followed by that chapter's diary panel, or, when no level
 * is current, the main menu followed by a diary panel. The Sequence is created at runtime and
 * handed to a SequenceMB, whose Run starts it.
 */
using UnityEngine;

namespace PRIRATIX
{
    public class boCutsceneDoor : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
        }
        public void RunCutscene()
        {
            // An empty level name selects the main-menu branch below.
            string level = SingletonMB<GameManager>.Instance.GetCurrentLevelName();

            Sequence s = ScriptableObject.CreateInstance<Sequence>();
            if (s)
            {
                s.AddSequenceEvent(SequenceEvent_RunCutscene.Create("Main_Sisters_Corridor_2", true));  // cutscene
                //if level not empty - add level + Diary | if level is empty - add main menu + Diary
                if (level != string.Empty)
                {
                    s.AddSequenceEvent(SequenceEvent_RunLevel.Create(level, true, false, true));
                    string chapter = SingletonMB<GameManager>.Instance.GetCurrentChapterName();
                    // With no chapter name the diary panel is skipped and the sequence ends on the
                    // level.
                    if (chapter != string.Empty)
                        s.AddSequenceEvent(SequenceEvent_LoadPanel.Create("Diary_" + chapter, false, false, false));
                }
                else
                {
                    s.AddSequenceEvent(SequenceEvent_LoadPanel.Create("MainMenu", false, true, false));
                    s.AddSequenceEvent(SequenceEvent_LoadPanel.Create("Diary_FactsFromMainMenu", false, false, false));
                }
                SequenceMB sb = SequenceMB.Create(s);
                if (sb)
                    sb.Run();
            }
        }
    }
}
