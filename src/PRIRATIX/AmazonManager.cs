/*
 * Singleton component, limited to one per GameObject, whose Start destroys its own GameObject. It
 * declares static check flags, an achievement dictionary keyed by string, and a list of
 * achievement names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PRIRATIX
{
    /// <summary>
    /// Менеджер амазон.
    /// </summary>
    [DisallowMultipleComponent]
    public class AmazonManager: SingletonMB<AmazonManager>
    {
        //is Checked
        static bool isAchievChecked;
        static bool isInit = false;

        private Dictionary<string, SteamManager.Achievement> m_Achievements;
        private List<string> mAchievementsToUnlockStack = new List<string>();
        
        void Start()
        {
        
            Destroy (gameObject);
        }
    }
}
