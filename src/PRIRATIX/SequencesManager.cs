using UnityEngine;
using System;
using System.Collections.Generic;
using PRIRATIX;

namespace PRIRATIX
{
    /// <summary>
    /// Registry of sequence event types that maps titles to file names. Static methods reach it
    /// through GetInstance, which takes the manager from AdvGame's references when no instance is
    /// set yet.
    /// </summary>
    [Serializable]
    public class SequencesManager : ScriptableObject
    {

        [SerializeField]
        private List<SequenceEventType> sequenceEventTypes = new List<SequenceEventType>();


        /// <summary>
        /// Every constructed SequencesManager assigns itself here, so the most recently created one
        /// is used until GetInstance replaces a destroyed or missing one.
        /// </summary>
        private static SequencesManager _instance;


        private SequencesManager()
        {
            _instance = this;
        }

        public static List<SequenceEventType> GetAllSequenceEventTypes()
        {
            return GetInstance().sequenceEventTypes;
        }

        public static string[] GetAllSequenceEventTypesTitles()
        {
            List<string> titles = new List<string>();
            foreach (SequenceEventType type in GetInstance().sequenceEventTypes)
            {
                titles.Add(type.title);
            }

            return titles.ToArray();
        }

        public static string GetEventTypeFileName(string title)
        {
            // The first type with a matching title wins; no match returns string.Empty.
            foreach (SequenceEventType type in GetInstance().sequenceEventTypes)
            {
                if (type.title == title)
                {
                    return type.fileName;
                }
            }

            return string.Empty;
        }

        public static string GetEventTypeFileName(int i)
        {
            if (i > 0 && i < GetInstance().sequenceEventTypes.Count)
            {
                return GetInstance().sequenceEventTypes[i].fileName;
            }
            return string.Empty;
        }

        public static SequencesManager GetInstance()
        {
            // When the references hold no manager, this logs an error and returns null on every
            // call. The static getters read a field from the result, so they then throw.
            if (!_instance)
            {
                _instance = AdvGame.GetReferences().sequencesManager;
                if (_instance == null)
                {
                    Debug.LogError("Не задан Sequences Manager", AdvGame.GetReferences());
                }
            }
            return _instance;
        }


    }
}
