/*
 * Base types for sequence steps. SequenceEventType pairs a file name with a title for
 * SequencesManager lookups. SequenceEventBase sets the contract that SequenceMB relies on: Ready
 * is checked each frame before a step starts, and Run starts it. Run returns true if the step is
 * already finished, or false if it will call EventEnd later. Update runs every frame while the
 * step is pending.
 */
using UnityEngine;
using System;

namespace PRIRATIX
{

    [Serializable]
    public class SequenceEventType : ScriptableObject
    {

        /// <summary>
        /// The value that SequencesManager.GetEventTypeFileName returns for a matching title.
        /// </summary>
        public string fileName;
        public string title;


        public SequenceEventType(string _fileName, string _title)
        {
            fileName = _fileName;
            title = _title;
        }

    }


    [Serializable]
    public class SequenceEventBase : ScriptableObject
    {

        [SerializeField]
        public SequenceEventType eventType;


        public SequenceEventBase()
        {
        }


        /// <summary>
        /// A subclass that keeps this false blocks SequenceMB at this step, which is retried every
        /// frame and never run.
        /// </summary>
        public virtual bool Ready()
        {
            return false;
        }

        /// <summary>
        /// Returning false here makes SequenceMB wait for an EventEnd call.
        /// </summary>
        public virtual bool Run(SequenceMB _sequence)
        {
            return false;
        }

        public virtual void Update()
        {
        }

    }

}
