/*
 * Reports gameplay events to Unity Analytics as custom events: hint use, creating a profile after
 * the bonus chapter is finished, skipped cutscenes, difficulty changes and session length.
 * Handlers attach to static game events in OnEnable and detach in OnDisable, so those events are
 * reported only while this singleton component is enabled. The two static difficulty senders can
 * be called from anywhere, with no instance needed.
 */
using UnityEngine;
using System.Collections.Generic;
using Adv;
using UnityEngine.Analytics;

namespace PRIRATIX
{
    public class UnityAnalytics : SingletonMB<UnityAnalytics>
    {
        private float deltaTime = 0.0f;
		
		void OnEnable()
		{
			advCutscene.OnCutsceneEndBroadcast += HandleOnCutsceneEndBroadcast;
            DifficultySelector.OnNewDifficultyAtClose += HandleOnNewDifficultyAtClose;
            Profile.OnBeforeProfileCreated += HandleOnBeforeProfileCreated;

            advMap.OnHint += HandleOnHint;
		}

        void HandleOnNewDifficultyAtClose(GameManager.GameDifficulty newDifficulty, GameManager.GameDifficulty oldDifficulty)
        {
            SendSelectDiff(newDifficulty, oldDifficulty);
        }

		void OnDisable()
		{
			advCutscene.OnCutsceneEndBroadcast -= HandleOnCutsceneEndBroadcast;
            DifficultySelector.OnNewDifficultyAtClose -= HandleOnNewDifficultyAtClose;
            Profile.OnBeforeProfileCreated -= HandleOnBeforeProfileCreated;

            advMap.OnHint -= HandleOnHint;
		}

        /// <summary>
        /// Hints that only move the view (bMove true) are not reported. Each name is added only
        /// when its object exists, so with both null the event is sent with an empty parameter set.
        /// </summary>
        void HandleOnHint(GameObject target, GameObject item, bool bMove)
        {
            if (bMove)
                return;

            Dictionary<string, object> prm = new Dictionary<string, object>();
            if (target != null)
                prm.Add("Target name ", target.name);
            if (item != null)
                prm.Add("Item name ", item.name);

            AnalyticsResult res = Analytics.CustomEvent("HintUse", prm);
        }

        /// <summary>
        /// Raised before the new profile is created, so the action state read here still belongs to
        /// the profile in use. The event is sent only if that profile has executed
        /// FinishBonusChapter.
        /// </summary>
        void HandleOnBeforeProfileCreated(string profileName)
        {
            advAction action = advActionsManager.GetInstance().GetAction("Admissions_Left_Corridor", "FinishBonusChapter");
            if (action && action.GetExecuted())
            {
                AnalyticsResult res = Analytics.CustomEvent("Create profile with Game completed",
                            new Dictionary<string, object>
                    {
                        { "New profile name", profileName }
                    }
                );
            }
        }

        /// <summary>
        /// Real time since startup ignores pausing and time scale, so End Time is the wall-clock
        /// length of the session in seconds.
        /// </summary>
        void OnApplicationQuit()
        {
            AnalyticsResult res = Analytics.CustomEvent("GameSession Time",
                new Dictionary<string, object>
                    {
                        { "End Time", Time.realtimeSinceStartup }
                    }
                );
        }

		/// <summary>
		/// Only skips are reported, and the cutscene is named by the root object of its hierarchy.
		/// </summary>
		void HandleOnCutsceneEndBroadcast (advCutscene cutScene, bool skip)
		{
            if (cutScene && skip)
            {
                AnalyticsResult res = Analytics.CustomEvent("CutSceneSkip",
                        new Dictionary<string, object>
				    {
                        { "CutScene Name", cutScene.transform.root.name }
				    }
                    );
            }
		}

        /// <summary>
        /// Uses the same Difficulty Set event name as SendSelectDiff but sends no Old Difficulty
        /// parameter.
        /// </summary>
        public static void SendNewDiff(GameManager.GameDifficulty newdiff)
        {
            AnalyticsResult res = Analytics.CustomEvent("Difficulty Set",
                        new Dictionary<string, object>
				    {
                        { "New Difficulty", newdiff.ToString() }
				    }
                );
        }

        public static void SendSelectDiff(GameManager.GameDifficulty newdiff, GameManager.GameDifficulty old)
        {
            AnalyticsResult res = Analytics.CustomEvent("Difficulty Set",
                        new Dictionary<string, object>
				    {
                        { "New Difficulty", newdiff.ToString() },
                        { "Old Difficulty", old.ToString() }
				    }
                );
        }

        void Start()
        {
        }
    }
}
