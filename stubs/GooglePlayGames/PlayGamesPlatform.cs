// Stand-in for Google Play Games' PlayGamesPlatform (Unity plug-in, not in the repo): the Social
// platform of the stand-in sign-in service in Social.cs. Increments add to the record's steps while
// a user is signed in; nothing is sent.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class Achievement
    {
        public int CurrentSteps { get; set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        static PlayGamesPlatform()
        {
            Engine.ResetStatics += () => instance = null;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return Social.standInUser; } }

        public void SignOut()
        {
            Social.StandInSignedIn = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Social.StandInReport(achievementID, progress, callback);
        }

        /// <summary>
        /// Steps only grow here and never mark the record completed. In Play Games, an incremental
        /// achievement unlocks once its steps reach the achievement's total.
        /// </summary>
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (Social.StandInSignedIn)
                Social.StandInRecord(achievementID).currentSteps += steps;
            if (callback != null)
                callback(Social.StandInSignedIn);
        }

        public BasicApi.Achievement GetAchievement(string achievementId)
        {
            var a = Social.StandInFind(achievementId);
            return new BasicApi.Achievement { CurrentSteps = a != null ? a.currentSteps : 0 };
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            Social.StandInLoad(callback);
        }

        public void ShowAchievementsUI()
        {
            Social.StandInShowUI();
        }
    }
}
