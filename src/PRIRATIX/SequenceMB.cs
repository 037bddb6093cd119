/*
 * Runs a Sequence at run time. Create makes a GameObject and copies the sequence's events and lock
 * flag onto it. Nothing happens until Run. From then on, Update starts at most one step per frame
 * and removes it from the queue. A step whose Run returns false becomes currentEvent, and the
 * queue waits until EventEnd is called. When the queue is empty, OnComplete fires, the gameplay
 * lock is released, and the object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using PRIRATIX;

namespace PRIRATIX
{

    public class SequenceMB : MonoBehaviour
    {

        /// <summary>
        /// A copy of the asset's list, so removing steps leaves the Sequence unchanged; the event
        /// objects themselves are the same instances.
        /// </summary>
        private List<SequenceEventBase> sequenceEvents = new List<SequenceEventBase>();

        /// <summary>
        /// Starts true so the first step runs on the first Update after Run.
        /// </summary>
        private bool isNextStageReady = true;
        private SequenceEventBase currentEvent;
        private bool isStarted = false;

        /// <summary>
        ///  Lock Gameplay
        /// </summary>
        public bool LockGameplay;

        public static SequenceMB Create(Sequence sequence)
        {
            SequenceMB sequenceMB = null;
            GameObject go = new GameObject();
            if (go != null)
            {
                SingletonMB<SceneManager>.Instance._DontDestroyOnLoad(go);
                go.name = "SequenceMB";
                sequenceMB = go.AddComponent<SequenceMB>();
                // A null sequence gives a runner with no steps, which completes on its first
                // Update after Run.
                if (sequenceMB && sequence)
                {
                    foreach (SequenceEventBase seqEvent in sequence.GetAllSequenceEvents())
                    {
                        sequenceMB.sequenceEvents.Add(seqEvent);
                    }

                    sequenceMB.LockGameplay = sequence.LockGameplay;
                }
            }

            return sequenceMB;
        }

        public void Run()
        {
            isStarted = true;

            // The lock is set only if LockGameplay is true, and the same flag decides whether it
            // is released at the end.
            if (LockGameplay)
            {
                SingletonMB<GameManager>.Instance.LockGameplay = true;
            }
        }

        void Update()
        {
            if (!isStarted)
            {
                return;
            }

            if (isNextStageReady)
            {
                if (sequenceEvents.Count <= 0)
                {
                    // OnComplete is raised before Destroy, and Unity carries out the destruction
                    // after the current update, so handlers still see a live object.
                    if (OnComplete != null)
                    {
                        OnComplete(this);
                    }

                    isStarted = false;

                    if (LockGameplay)
                    {
                        SingletonMB<GameManager>.Instance.LockGameplay = false;
                    }

                    MonoBehaviour.DestroyObject(gameObject);
                }
                else if (sequenceEvents[0].Ready())
                {
                    // For example, with [RunCutscene, ShowGameplayMenu]: frame 1 runs the
                    // cutscene, gets false and waits. After the cutscene ends, the next frame runs
                    // the menu and gets true. The frame after that finds the queue empty and
                    // completes.
                    isNextStageReady = sequenceEvents[0].Run(this);
                    if (!isNextStageReady)
                    {
                        currentEvent = sequenceEvents[0];
                    }
                    sequenceEvents.RemoveAt(0);
                }

            }

            // Also runs on the frame the step started.
            if (currentEvent != null)
            {
                currentEvent.Update();
            }
        }

        /// <summary>
        /// The argument is not checked, so any call resumes the queue.
        /// </summary>
        public void EventEnd(SequenceEventBase sequenceEvent)
        {
            isNextStageReady = true;
            currentEvent = null;
        }

        
        public delegate void CompleteHandler(SequenceMB sequence);
        public event CompleteHandler OnComplete;

    }

}
