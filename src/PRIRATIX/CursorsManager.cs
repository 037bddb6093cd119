/*
 * Holds the list of named cursors and the names of the default and gamepad cursors as a
 * ScriptableObject asset. Every static lookup goes through GetInstance, which takes the asset from
 * AdvGame.GetReferences() on first use and caches it. GetCursor does a linear search by exact name
 * and returns null when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PRIRATIX
{
    [System.Serializable]
    public class CursorsManager : ScriptableObject
    {
        // Singleton
        private static CursorsManager _instance = null;

        [SerializeField]
        private List<Cursor> SerializedCursors = new List<Cursor>();

        public string DefaultCursor = string.Empty; // name of the default cursor
        public string GamepadCursor = string.Empty; // name of the gamepad cursor

        // Constructors
        private CursorsManager()
        {
            _instance = this;
        }

        // Methods
        public static List<Cursor> GetAllCursors()
        {
            return GetInstance().SerializedCursors;
        }

        public static CursorsManager GetInstance()
        {
            // Uses Unity's object truth test, so a destroyed asset counts as missing and is
            // fetched again.
            if (!_instance)
            {
                _instance = AdvGame.GetReferences().advCursorsManager;
                if (_instance == null)
                {
                    Debug.LogError("Не задан advCursors Manager", AdvGame.GetReferences());
                    // After the error is logged, this fallback lets lookups run against an empty
                    // cursor list instead of throwing.
                    _instance = new CursorsManager();
                }
            }

            return _instance;
        }

        public static Cursor GetCursor(string Name)
        {
            foreach (Cursor _C in GetInstance().SerializedCursors)
            {
                // With duplicate names, the first entry in list order is returned.
                if (_C.Name == Name) return _C;
            }

            return null;
        }

        public static Cursor GetDefaultCursor()
        {
            return GetCursor(GetInstance().DefaultCursor);
        }

        public static Cursor GetGamepadCursor()
        {
            return GetCursor(GetInstance().GamepadCursor);
        }
    }
}
