/*
 * Describes a scripted sequence: an ordered list of event assets plus a LockGameplay flag.
 * SequenceMB.Create copies the events into a runtime runner that plays them in list order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PRIRATIX;

namespace PRIRATIX
{

[Serializable]
    public class Sequence : ScriptableObject
    {
        [SerializeField]
        public bool LockGameplay;
     
        [SerializeField]
        private List<SequenceEventBase> sequenceEvents = new List<SequenceEventBase>();


        public Sequence()
        {
        }

        /// <summary>
        /// Returns the list itself, so callers that change it change the asset's event order.
        /// </summary>
        public List<SequenceEventBase> GetAllSequenceEvents()
        {
            return sequenceEvents;
        }


        public void AddSequenceEvent(SequenceEventBase _event)
        {
            // An event already in the list, compared by reference, is not added again.
            if (!sequenceEvents.Contains(_event))
            {
                sequenceEvents.Add(_event);
            }
        }

    }

}
