/*
 * Fills a dictionary with Steam achievement wrappers built from a collection, recursing into
 * groups so only leaf items are added. Items named on a fixed exclusion list, or already keyed in
 * the dictionary, are skipped, so the first item with a given name wins.
 */
using System.Collections.Generic;
using UnityEngine;
using PRIRATIX;

namespace ZENNOTO
{
    class AchievementsSteam : MonoBehaviour
    {

        private static string[] exceptsAchievementsIds = new string[]
        {
      "Conclusions",
      "HO_CollectSpeed_1",
      "HO_CollectSpeed_2",
      "HO_CollectSpeed_3"
        };

        /// <summary>
        /// Names are compared exactly, so case matters.
        /// </summary>
        static private bool CheckAchievementIsExcepted(string id)

        {
            foreach (string exceptId in exceptsAchievementsIds)

            {
                if (id == exceptId)
                {
                    return true;
                }
            }

            return false;
        }

        static public void AddAchievementsToSteam(List<CollectionItem> _collection, Dictionary<string, SteamManager.Achievement> dict)
        {

            foreach (CollectionItem curItem in _collection)
            {
                if (curItem.IsGroup)
                {
               
                    AddAchievementsToSteam(curItem.ItemsInGroup, dict);

                }
                else
                {
                    if (!dict.ContainsKey(curItem.Name) && !CheckAchievementIsExcepted(curItem.Name))
                    {
                        // Every non-group item that reaches this point must be an Achievement,
                        // because a direct cast of any other type throws.
                        Achievement ach = (Achievement)curItem;
                        if (ach != null)
                        {
                            dict.Add(curItem.Name, new SteamManager.Achievement(ach));
                        }
                    }
                }
            }
        }
    }
}
