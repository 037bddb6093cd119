/*
 * Runs a repeat-the-sequence game. The controller draws a random sequence of item indices, plays a
 * growing prefix of it, then waits for the player to press the items in the same order. Update
 * drives a state machine from Listen to Repeat. From Repeat it goes to Success, which checks for a
 * win or starts a longer round, or to Error, which replays the same round after a pause. Items are
 * plain components whose virtual hooks subclasses fill in; the controller reads and clears their
 * isClicked flags and writes isItemEnabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Minigames
{
    public class mgRepeatSequenceItem : MonoBehaviour
    {
        public mgRepeateSequenceController controller;

        /// <summary>
        /// Polled and cleared by the controller each frame while it waits for the player's input.
        /// </summary>
        [HideInInspector]
        public bool isClicked = false;
        /// <summary>
        /// Set false while the sequence plays and true when the player may answer.
        /// </summary>
        [HideInInspector]
        public bool isItemEnabled = true;

        public virtual void Start()
        {
        }

        public virtual void SimulateClick()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Reset()
        {
        }
    }

    public class mgRepeateSequenceController : Minigames.MinigameController
    {
        public List<mgRepeatSequenceItem> m_items = new List<mgRepeatSequenceItem>();
        protected int m_cur_lock = 0;
        /// <summary>
        /// Index into m_notes of the next note to play in Listen, or of the note expected next in
        /// Repeat.
        /// </summary>
        protected int m_cur_note = 0;
        /// <summary>
        /// Countdown in seconds used by the Listen, Error and Success states.
        /// </summary>
        protected float m_time_to_next = 0f;
        protected List<int> m_notes = new List<int>();

        /// <summary>
        /// Length of the full sequence; the game is won once all of it has been repeated.
        /// </summary>
        protected int m_note_count = 3;
        /// <summary>
        /// Length of the prefix played and expected this round; it starts at 1 and grows after each
        /// correct round.
        /// </summary>
        protected int m_max_notes = 1;

        protected float m_time_between = 1.2f;
        protected mgRepeateSequenceState m_game_state = mgRepeateSequenceState.None;

        private void Update()
        {
            float dt = Time.deltaTime;

            switch (m_game_state)
            {
                case mgRepeateSequenceState.None:
                    break;
                // Starts after a 1 second pause, then plays one note every m_time_between seconds.
                // Once all m_max_notes notes are played, it waits one more interval before handing
                // over to the player.
                case mgRepeateSequenceState.Listen:
                    {
                        m_time_to_next -= dt;
                        if (m_time_to_next < 0f)
                        {
                            if (m_cur_note >= m_max_notes)
                            {
                                BeginRepeat();
                            }
                            else
                            {
                                OnItemPressEffect(m_items[m_notes[m_cur_note]]);
                                m_items[m_notes[m_cur_note]].SimulateClick();
                                m_time_to_next = m_time_between;
                                m_cur_note++;
                            }
                        }
                    }
                    break;
                // Flagged items are handled in index order, so two items flagged in the same frame
                // are judged lowest index first.
                case mgRepeateSequenceState.Repeat:
                    for (int i = 0; i < m_items.Count; i++)
                    {
                        if (m_items[i].isClicked)
                        {
                            OnItemPress(i);
                            m_items[i].isClicked = false;
                        }
                    }
                    break;
                case mgRepeateSequenceState.Error:
                    {
                        m_time_to_next -= dt;
                        if (m_time_to_next < 0f)
                        {
                            BeginListen();
                        }
                    }
                    break;
                case mgRepeateSequenceState.Success:
                    {
                        m_time_to_next -= dt;
                        if (m_time_to_next < 0f)
                        {
                            CheckWinState();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        public virtual void OnItemPressEffect(mgRepeatSequenceItem item)
        {
        }

        public virtual void BeginListen()
        {
            m_game_state = mgRepeateSequenceState.Listen;
            m_time_to_next = 1f;
            m_cur_note = 0;

            for (int i = 0; i < m_items.Count; i++)
            {
                m_items[i].isItemEnabled = false;
            }
        }

        public virtual void BeginRepeat()
        {
            m_game_state = mgRepeateSequenceState.Repeat;
            m_cur_note = 0;

            for (int i = 0; i < m_items.Count; i++)
            {
                m_items[i].isItemEnabled = true;
            }
        }

        /// <summary>
        /// A right press plays its effect and advances; finishing the prefix grows it by one and
        /// moves to Success for half a second. A wrong press moves to Error for 2 seconds and
        /// resets that item, after which BeginListen replays the same prefix from its first note.
        /// </summary>
        public virtual void OnItemPress(int index)
        {
            if (m_notes[m_cur_note] == index)
            {
                OnItemPressEffect(m_items[m_notes[m_cur_note]]);
                m_cur_note++;

                if (m_cur_note >= m_max_notes)
                {
                    m_max_notes++;
                    m_game_state = mgRepeateSequenceState.Success;
                    m_time_to_next = 0.5f;
                }
            }
            else
            {
                m_game_state = mgRepeateSequenceState.Error;
                m_time_to_next = 2f;
                m_items[index].Reset();
            }
        }

        /// <summary>
        /// Activation shows, enables and initializes each item, restarts from a one-note round with
        /// a fresh sequence and begins playing it. Deactivation only hides and disables the items.
        /// </summary>
        public override void SetMinigameActive(bool bActive)
        {
            // активен ли мини-контроллер
            for (int i = 0; i < m_items.Count; i++)
            {
                m_items[i].gameObject.SetActive(bActive);
                m_items[i].isItemEnabled = bActive;
                if (bActive)
                {
                    m_items[i].Initialize();
                }
            }

            if (bActive)
            {
                m_max_notes = 1;
                RandomizeNotes();
                BeginListen();
            }
        }

        public virtual void OnClick(mgRepeatSequenceItem item)
        {
        }

        /// <summary>
        /// Reached after each correct round. With m_note_count 3, rounds of 1, 2 and 3 notes push
        /// m_max_notes to 4, which exceeds the 3 notes and wins. Before that, the next and longer
        /// round starts and the win state is set false.
        /// </summary>
        protected override void CheckWinState()
        {
            if (!IsActive()) return;

            m_game_state = mgRepeateSequenceState.None;

            if (m_max_notes > m_notes.Count)
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    m_items[i].isItemEnabled = false;
                }
                SetWinState(true);
            }
            else
            {
                BeginListen();
                SetWinState(false);
            }
        }

        /// <summary>
        /// Draws m_note_count item indices with no two neighbours equal: a repeat of the previous
        /// index is moved one down, or up from 0. With 4 items and a previous index of 2, a draw of
        /// 2 becomes 1. With no items, the sequence stays empty.
        /// </summary>
        public virtual void RandomizeNotes()
        {
            m_notes.Clear();
            if (m_items.Count > 0)
            {
                int preindex = -1;

                int randCount = m_note_count;
                for (int i = 0; i < randCount; i++)
                {
                    int randint = (int)(UnityEngine.Random.value * m_items.Count);

                    // if the same then go to a neighbouring number
                    if (randint == preindex)
                    {
                        if (randint > 0)
                        {
                            randint = randint - 1;
                        }
                        else
                        {
                            randint = randint + 1;
                        }
                    }

                    m_notes.Add(randint);
                    preindex = randint;
                }
            }
        }
    }
}
