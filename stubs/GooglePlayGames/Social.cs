// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a sign-in service
// we don't rebuild. By default sign-in fails, so the game's own fallback runs. A test may sign a user
// in (StandInSignedIn / StandInSignInSucceeds); then reported progress is kept in StandInAchievements,
// which LoadAchievements returns. Callbacks are answered at once; nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
    }

    // Stand-in only: what the service holds for one achievement. Tests read it, or add one to seed
    // the service's state.
    public class StandInAchievement : IAchievement
    {
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get; set; }
        public int currentSteps { get; set; }
    }

    internal class StandInLocalUser : ILocalUser
    {
        public bool authenticated { get { return Social.StandInSignedIn; } }

        public void Authenticate(Action<bool> callback)
        {
            if (!Social.StandInSignedIn && Social.StandInSignInSucceeds)
                Social.StandInSignedIn = true;
            if (callback != null)
                callback(Social.StandInSignedIn);
        }
    }

    // The platform Social.Active holds until another one is activated.
    internal class Local : ISocialPlatform
    {
        public ILocalUser localUser { get { return Social.standInUser; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { Social.StandInReport(achievementID, progress, callback); }
        public void LoadAchievements(Action<IAchievement[]> callback) { Social.StandInLoad(callback); }
        public void ShowAchievementsUI() { Social.StandInShowUI(); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        // Stand-in only: whether a user is signed in now (a test may set it).
        public static bool StandInSignedIn;
        // Stand-in only: when set, localUser.Authenticate signs the user in and reports success.
        public static bool StandInSignInSucceeds;
        // Stand-in only: the service's achievement records, one per id.
        public static List<StandInAchievement> StandInAchievements = new List<StandInAchievement>();
        // Stand-in only: how many times the achievements UI was opened while signed in.
        public static int StandInAchievementsUIShown;

        internal static readonly StandInLocalUser standInUser = new StandInLocalUser();
        private static ISocialPlatform active = new Local();

        static Social()
        {
            Engine.ResetStatics += () =>
            {
                StandInSignedIn = false;
                StandInSignInSucceeds = false;
                StandInAchievements = new List<StandInAchievement>();
                StandInAchievementsUIShown = 0;
                active = new Local();
            };
        }

        public static ISocialPlatform Active
        {
            get { return active; }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }

        // Stand-in only: the record for an id, or null.
        public static StandInAchievement StandInFind(string id)
        {
            return StandInAchievements.Find(a => a.id == id);
        }

        internal static StandInAchievement StandInRecord(string id)
        {
            var a = StandInFind(id);
            if (a == null)
            {
                a = new StandInAchievement { id = id };
                StandInAchievements.Add(a);
            }
            return a;
        }

        internal static void StandInReport(string id, double progress, Action<bool> callback)
        {
            if (StandInSignedIn)
            {
                var a = StandInRecord(id);
                a.percentCompleted = Math.Max(a.percentCompleted, progress);
                if (progress >= 100.0)
                    a.completed = true;
            }
            if (callback != null)
                callback(StandInSignedIn);
        }

        internal static void StandInLoad(Action<IAchievement[]> callback)
        {
            var list = StandInSignedIn ? StandInAchievements.ConvertAll(a => (IAchievement)a).ToArray() : new IAchievement[0];
            if (callback != null)
                callback(list);
        }

        internal static void StandInShowUI()
        {
            if (StandInSignedIn)
                StandInAchievementsUIShown++;
        }
    }
}
