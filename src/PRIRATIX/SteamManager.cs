/*
 * Keeps a map from names to Steam achievement wrappers, each pairing a game achievement with its
 * own unlocked flag, and reports a language code that starts as "EN". CreateAchievements stores
 * only the first map it is given. Awake destroys the component's game object as soon as it wakes.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

namespace PRIRATIX
{
    [DisallowMultipleComponent]
    class SteamManager : SingletonMB<SteamManager>
    {
        private static bool m_EverInialized = false;


        private bool m_bInitialized = false;
        private bool m_bRequestedStats = false;
        private bool m_bStoreStats;
        private bool m_bStatsValid = false;

        private Dictionary<string, Achievement> m_Achievements;

        private List<string> mAchievementsToUnlockStack = new List<string>();

        private string m_steamLang = "EN";

        public SteamManager()
        {

        }

        public void CreateAchievements(Dictionary<string, Achievement> dict)
        {

            // Once a map is stored, later maps are ignored; the dictionary is kept by reference,
            // so later changes made to it by the caller are seen here.
            if (m_Achievements != null)
            {
                return;
            }


            m_Achievements = dict;
        }

        /// <summary>
        /// Logs the debug text as a warning at every severity.
        /// </summary>
        static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
        {
            Debug.LogWarning(pchDebugText);
        }

        
        public string GetGameLang()
        {
            return m_steamLang;
        }

        /// <summary>
        /// As a struct, SetSteamUnlocked changes only the copy it is called on, so a value read out
        /// of the dictionary must be stored back for the flag to stick.
        /// </summary>
        public struct Achievement
        {

            private bool m_bSteamUnlocked;
            private PRIRATIX.Achievement mLinkedAchievemnt;

            public Achievement(PRIRATIX.Achievement ach)
            {
                m_bSteamUnlocked = false;
                mLinkedAchievemnt = ach;
            }

            public void SetSteamUnlocked(bool b)
            {
                m_bSteamUnlocked = b;
            }

            public bool GetSteamUnlocked()
            {
                return m_bSteamUnlocked;
            }

            public PRIRATIX.Achievement GetLinkedAchiev()
            {
                return mLinkedAchievemnt;
            }

        }



        public bool initialized
        {
            get { return m_bInitialized; }
        }

        void Awake()
        {
            Destroy(gameObject);
        }


    }

}
