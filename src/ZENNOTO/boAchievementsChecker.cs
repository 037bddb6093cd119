/*
 * Awards achievements from game progress kept in the profile. Event handlers record facts as they
 * happen: hint use per act, skipped or ended cutscenes, collected items and an Expert finish of
 * the main game. Act changes arrive through the CurrentAct setter, which ends the previous act.
 * Each time the main menu loads, a coroutine checks game and bonus completion, play time, credits
 * and fact sets, and then the all-achievements award. Session play time builds up in timeCounter
 * and is also checked when the component is disabled.
 */
using UnityEngine;
using PRIRATIX;
using Adv;
using System.Collections;

namespace ZENNOTO
{
    public class boAchievementsChecker : SingletonMB<boAchievementsChecker>
    {
        public const int version = 2;

        /// <summary>
        /// Seconds of scaled game time (Time.deltaTime) since this component began updating. The
        /// 3600 and 10800 thresholds below are one and three hours of it.
        /// </summary>
        private float timeCounter = 0;
        /// <summary>
        /// Own copy of the CollectionsList resource, parented under this object; the CheckAllFacts
        /// methods read its fact collections.
        /// </summary>
        private boCollections collectionsList = null;

        void OnEnable()
        {
            SceneManager.OnSceneLoad += OnSceneLoad;
            Collection.OnItemCollectedBroadcast += OnItemCollected;

            advCutscene.OnCutsceneSkipBroadcast += OnCutsceneSkip;
            advCutscene.OnCutsceneEndBroadcast += OnCutsceneEnd;

            advMap.OnHint += HandleOnHint;
            advActionsManager.OnActionExecute += HandleOnActionExecute;
        }

        void OnDisable()
        {
            SceneManager.OnSceneLoad -= OnSceneLoad;
            Collection.OnItemCollectedBroadcast -= OnItemCollected;

            advCutscene.OnCutsceneSkipBroadcast -= OnCutsceneSkip;
            advCutscene.OnCutsceneEndBroadcast -= OnCutsceneEnd;

            advMap.OnHint -= HandleOnHint;
            advActionsManager.OnActionExecute -= HandleOnActionExecute;

            // Disabling checks the session time one last time, so it counts even if the main menu
            // is not reached again. Example: 4000 seconds awards only NonStop_Time1, and 11000
            // awards both.
            if(timeCounter >= 10800f)
            {
                Achievements.GetInstance().SetItemCollected("NonStop_Time1", true, true);
                Achievements.GetInstance().SetItemCollected("NonStop_Time2", true, false);
            }
            else if (timeCounter >= 3600f)
            {
                Achievements.GetInstance().SetItemCollected("NonStop_Time1", true, true);
            }
        }

        void Awake()
        {
            // The loaded asset is instantiated, so the component works on an instance parented to
            // it.
            collectionsList = Resources.Load<boCollections>("CollectionsList");
            collectionsList = Instantiate<boCollections>(collectionsList);
            if (collectionsList != null)
                collectionsList.transform.parent = transform;
            else
                Debug.LogError("Could't load resource: CollectionsList");

            // At startup, a run that was already started counts as exited, which later withholds
            // NonStop_Bonus or NonStop_All. A started bonus chapter takes precedence over the main
            // game.
            if (GameStartedBonus)
                WasExitBonus = true;
            else if(GameStarted)
                WasExit = true;
        }

        void Update()
        {
            // Grows as long as the component stays enabled, whatever scene is loaded.
            timeCounter += Time.deltaTime;
        }

        void OnSceneLoad(RootObject scene)
        {
            // Only the scene named MainMenu starts the check; a null scene is ignored.
            if (scene && scene.name == "MainMenu")
                StartCoroutine(CheckAchievementsInMainMenu());
        }

        /// <summary>
        /// Waits one frame after the main menu loads, then clears pending notifications before
        /// awarding. CheckBoss runs last, so AllAchievements sees everything awarded earlier in
        /// this pass.
        /// </summary>
        IEnumerator CheckAchievementsInMainMenu()
        {
            yield return null;
            Achievements.GetInstance().ClearNotifications();

            CheckMainGameFinish();
            CheckBonusChapterFinish();

            if (timeCounter >= 10800f)
            {
                Achievements.GetInstance().SetItemCollected("NonStop_Time1", true, true);
                Achievements.GetInstance().SetItemCollected("NonStop_Time2", true, false);
            }
            else if (timeCounter >= 3600f)
            {
                Achievements.GetInstance().SetItemCollected("NonStop_Time1", true, true);
            }

            if (Profile.IsLocalVarExist("Main_Credits_Ended", "Cutscenes"))
            {
                // OnCutsceneEnd stores the skip flag under the cutscene name plus _Ended, so a
                // stored false means the credits ran to the end and WatchCredits is awarded. If
                // the credits never ended, no value exists and nothing is awarded.
                bool bCreditsSkipped = Profile.LoadLocalVar<bool>("Main_Credits_Ended", "Cutscenes");
                if (!bCreditsSkipped)
                {
                    Achievements.GetInstance().SetItemCollected("WatchCredits", true, false);
                }
            }

            // The fact checks repeat here, so awards follow from saved progress even when nothing
            // was collected this session.
            bool act1Finded = CheckAllFacts_Act1_Finded();
            bool act2Finded = CheckAllFacts_Act2_Finded();
            bool act3Finded = CheckAllFacts_Act3_Finded();

            if (act2Finded || act3Finded)
            {
                Achievements.GetInstance().SetItemCollected("AllFactsAct", true, false);
            }
            if (act1Finded && act2Finded && act3Finded)
            {
                Achievements.GetInstance().SetItemCollected("AllFactsGame", true, false);
            }

            CheckBoss();
        }

        /// <summary>
        /// This flag and the three below read false when their global variable was never saved, so
        /// a fresh profile reads as not started and not exited.
        /// </summary>
        public bool GameStarted
        {
            get
            {
                return Profile.IsGlobalVarExist("_GameStarted_", false) && Profile.LoadGlobalVar<bool>("_GameStarted_", false);
            }
            set
            {
                Profile.SaveGlobalVar<bool>("_GameStarted_", true, false);
            }
        }

        public bool GameStartedBonus
        {
            get
            {
                return Profile.IsGlobalVarExist("_GameStartedBonus_", false) &&  Profile.LoadGlobalVar<bool>("_GameStartedBonus_", false);
            }
            set
            {
                Profile.SaveGlobalVar<bool>("_GameStartedBonus_", true, false);
            }
        }
        
        public bool WasExit
        {
            get
            {
                return Profile.IsGlobalVarExist("_WasExit_", false) && Profile.LoadGlobalVar<bool>("_WasExit_", false);
            }
            set
            {
                Profile.SaveGlobalVar<bool>("_WasExit_", value, false);
            }
        }

        public bool WasExitBonus
        {
            get
            {
                return Profile.IsGlobalVarExist("_WasExitBonus_", false) &&  Profile.LoadGlobalVar<bool>("_WasExitBonus_", false);
            }
            set
            {
                Profile.SaveGlobalVar<bool>("_WasExitBonus_", value, false);
            }
        }

        /// <summary>
        /// Saved act number, or 0 when none was saved.
        /// </summary>
        public int CurrentAct
        {
            get
            {
                int res = 0;
                if (Profile.IsGlobalVarExist("_CurrentAct_", false))
                {
                    res = Profile.LoadGlobalVar<int>("_CurrentAct_", false);
                }
                return res;
            }
            // Saves the value and calls OnActBegin only when it changes. Example: entering act 2
            // after act 1 saves 2 and calls OnActBegin(2), which ends act 1; reloading an act 2
            // scene changes nothing.
            set
            {
                int newAct = value;
                int oldAct = CurrentAct;

                if (oldAct != newAct)
                {
                    Profile.SaveGlobalVar<int>("_CurrentAct_", newAct, false);
                    
                    OnActBegin(newAct);
                }
            }
        }

        void OnActBegin(int act)
        {
            // For act 1, endedAct is 0, so no act is ended when the game starts.
            int endedAct = act - 1;

            if (endedAct > 0)
                OnActEnd(endedAct);

            if (endedAct == 1) //Если в первом акте не были пропущены катсцены
            {
                // Only the presence of Cutscenes_Skipped matters. OnCutsceneSkip sets it once any
                // cutscene is skipped, and it then stays set.
                bool bCutScenesSkipped = Profile.IsLocalVarExist("Cutscenes_Skipped", "Cutscenes");
                if (!bCutScenesSkipped)
                {
                    Achievements.GetInstance().SetItemCollected("CutScene1", true, false);
                }
            }

            // With the Auto cheat on, this diary entry is collected as act 3 begins.
            if (act == 3)
            {
                if (SingletonMB<CheatsManager>.Instance.GetCheatOn("Auto"))
                {
					if (collectionsList && collectionsList.Mothers_Facts)
					{
                    	collectionsList.Mothers_Facts.SetItemCollected("Diary_Mothers_1_19", true, false);
					}
                }
            }

            if (act == 4)
            {
                // Starting the bonus chapter marks it started and clears its exit flag, so
                // NonStop_Bonus depends only on exits after this point. Bonus_version is tested
                // for existence by CheckBonusChapterFinish.
                GameStartedBonus = true;
                WasExitBonus = false;

                Profile.SaveGlobalVar<int>("Bonus_version", 2, false);

                if (SingletonMB<CheatsManager>.Instance.GetCheatOn("Auto"))
                {
					if (collectionsList && collectionsList.Admissions_Facts)
					{
	                    collectionsList.Admissions_Facts.SetItemCollected("Diary_Admissions_1_9", true, false);
	                    collectionsList.Admissions_Facts.SetItemCollected("Diary_Admissions_1_10", true, false);
	                    collectionsList.Admissions_Facts.SetItemCollected("Diary_Admissions_1_11", true, false);
					}
                }
            }
        }

        void OnActEnd(int act)
        {
            //если все акты бы были пройдены без подсказки   
            if (act < 3)
            {
                // Counts only acts 1 and 2. Act 3 is counted in CheckMainGameFinish and the bonus
                // act in CheckBonusChapterFinish, so the OnActEnd(3) that comes when act 4 begins
                // adds no hint progress.
                if(GetHintUsed(act) == false)
                {
                    Achievements.GetInstance().SetItemCollected("Act_WithoutHint", true, false);
                    Achievements.GetInstance().AddItemProgressValue("Act_WithoutHint_Several", 1);
                    Achievements.GetInstance().AddItemProgressValue("Act_WithoutHint_All", 1);
                }
            }

            // Act 1 facts are the Sisters collection, and act 2 facts are the first sixteen
            // Mothers entries.
            if (
                (act == 1 && CheckAllFacts_Act1_Finded())
                ||
                (act == 2 && CheckAllFacts_Act2_Finded())
            )
            {
                Achievements.GetInstance().SetItemCollected("AllFactsAct", true, false);
            }
        }

        void CheckMainGameFinish()
        {
            // The end of the game is detected from this action having executed. The check runs
            // each time the main menu loads; act 3 is counted only until FinishMainGame is awarded.
            advAction action = advActionsManager.GetInstance().GetAction("Mothers_Table", "FinishMainGame");

            if (action && action.GetExecuted())
            {
                if (GetHintUsed(3) == false && !Achievements.GetInstance().IsItemCollected("FinishMainGame"))
                {
                    Achievements.GetInstance().SetItemCollected("Act_WithoutHint", true, false);
                    Achievements.GetInstance().AddItemProgressValue("Act_WithoutHint_Several", 1);
                    Achievements.GetInstance().AddItemProgressValue("Act_WithoutHint_All", 1);
                }
                // Awake sets WasExit when a started game is launched again, so NonStop_All also
                // requires that this never happened before the finish was detected.
                if (WasExit == false)
                {
                    Achievements.GetInstance().SetItemCollected("NonStop_All", true, false);
                    Achievements.GetInstance().SetItemCollected("NonStop_Time1", true, true);
                    Achievements.GetInstance().SetItemCollected("NonStop_Time2", true, true);
                }
                bool bCutScenesSkipped = Profile.IsLocalVarExist("Cutscenes_Skipped", "Cutscenes");
                if (bCutScenesSkipped == false)
                {
                    Achievements.GetInstance().SetItemCollected("CutScene2", true, false);
                }

                bool act1Finded = CheckAllFacts_Act1_Finded();
                bool act2Finded = CheckAllFacts_Act2_Finded();
                bool act3Finded = CheckAllFacts_Act3_Finded();

                if (act2Finded || act3Finded)
                {
                    Achievements.GetInstance().SetItemCollected("AllFactsAct", true, false);
                }
                if (act1Finded && act2Finded && act3Finded)
                {
                    Achievements.GetInstance().SetItemCollected("AllFactsGame", true, false);
                }

                Achievements.GetInstance().SetItemCollected("FinishMainGame", true, false);

                // The Expert flag is saved by HandleOnActionExecute when FinishMainGame executes,
                // using the difficulty in effect at that moment.
                if (Profile.IsGlobalVarExist("MainGameExpertFinished", false))
                {
                    if (Profile.LoadGlobalVar<bool>("MainGameExpertFinished", false))
                        Achievements.GetInstance().SetItemCollected("FinishMainGameExpert", true, false);
                }
            }
        }

        private void CheckBonusChapterFinish()
        {
            advAction action = advActionsManager.GetInstance().GetAction("Admissions_Left_Corridor", "FinishBonusChapter");

            if (action && action.GetExecuted())
            {
                if (GetHintUsed(4) == false)
                {
                    Achievements.GetInstance().SetItemCollected("Act_WithoutHint_Bonus", true, false);
                }
                // A profile without Bonus_version gets NonStop_Bonus whatever its exit flag.
                // Otherwise, no exit may be recorded since act 4 began.
                if (Profile.IsGlobalVarExist("Bonus_version", false) == false)
                {
                    Achievements.GetInstance().SetItemCollected("NonStop_Bonus", true, false);
                }
                else if (WasExitBonus == false)
                {
                    Achievements.GetInstance().SetItemCollected("NonStop_Bonus", true, false);
                }

                Achievements.GetInstance().SetItemCollected("FinishBonusChapter", true, false);

                bool bCutScenesSkipped = Profile.IsLocalVarExist("Cutscenes_Skipped", "Cutscenes");
                if (bCutScenesSkipped == false)
                {
                    Achievements.GetInstance().SetItemCollected("CutScene3", true, false);
                }

                if (CheckAllFacts_Bonus_Finded())
                {
                    Achievements.GetInstance().SetItemCollected("AllFactsBonus", true, false);
                }
            }
        }

        /// <summary>
        /// Every Figurine advances the collectible progress. A fact item counts only when
        /// NotificationEnabled is set, the same items the act 1 and bonus checks consider. The
        /// completion checks rerun after every collection.
        /// </summary>
        void OnItemCollected(Collection collection, CollectionItem item)
        {
            if (collection && collection.Name == "Figurines")
            {
                Achievements.GetInstance().SetItemCollected("OneCollectible", true, false);
                Achievements.GetInstance().AddItemProgressValue("HalfTheCollectibles", 1);
                Achievements.GetInstance().AddItemProgressValue("AllCollectibles", 1);
            }
            else if (collection && collection.Name == "SistersFacts")
            {
                if (item && item.NotificationEnabled)
                    Achievements.GetInstance().SetItemCollected("Fact", true, false);
            }
            else if (collection && collection.Name == "MothersFacts")
            {
                if (item && item.NotificationEnabled)
                    Achievements.GetInstance().SetItemCollected("Fact", true, false);
            }
            else if (collection && collection.Name == "Admissions_Facts")
            {
                if (item && item.NotificationEnabled)
                {
                    Achievements.GetInstance().SetItemCollected("Fact", true, false);
                    Achievements.GetInstance().AddItemProgressValue("AllFactsBonus", 1);
                }
            }

            bool act1Finded = CheckAllFacts_Act1_Finded();
            bool act2Finded = CheckAllFacts_Act2_Finded();
            bool act3Finded = CheckAllFacts_Act3_Finded();

            if (act2Finded || act3Finded)
            {
                Achievements.GetInstance().SetItemCollected("AllFactsAct", true, false);
            }
            if (act1Finded && act2Finded && act3Finded)
            {
                Achievements.GetInstance().SetItemCollected("AllFactsGame", true, false);
            }
        }
        
        void OnCutsceneSkip(advCutscene cutScene)
        {
            // Skips made under the Auto cheat are not recorded, so they cannot block the cutscene
            // achievements.
            if (SingletonMB<CheatsManager>.Instance.GetCheatOn("Auto"))
                return;

            if (cutScene)
            {
                string cutSceneName = cutScene.transform.root.name;

                // Saves a flag for each cutscene, named after its root (for example a root named
                // Intro gives Intro_Skipped), plus the shared Cutscenes_Skipped flag tested for
                // CutScene1, CutScene2 and CutScene3.
                Profile.SaveLocalVar<bool>(cutSceneName + "_Skipped", true, "Cutscenes");

                if (name != string.Empty)
                {
                    Profile.SaveLocalVar<bool>("Cutscenes_Skipped", true, "Cutscenes");
                }
            }
        }

        void OnCutsceneEnd(advCutscene cutScene, bool isSkip)
        {
            if (cutScene)
            {
                string cutSceneName = cutScene.transform.root.name;

                // Saves whether the end came from a skip; the main menu credits check reads this
                // value.
                Profile.SaveLocalVar<bool>(cutSceneName + "_Ended", isSkip, "Cutscenes");
            }
        }

        void HandleOnHint(GameObject target, GameObject item, bool bMove)
        {
            // Hints used under the Auto cheat do not mark the act.
            if (SingletonMB<CheatsManager>.Instance.GetCheatOn("Auto"))
                return;

            // Every hint event counts here, including move hints that the analytics handler
            // ignores. The key is built from the act: act 2 gives _HintUsed_Act_2.
            SetHintUsed(CurrentAct);
        }       

        void SetHintUsed(int currentAct)
        {
            Profile.SaveGlobalVar<bool>("_HintUsed_Act_" + currentAct.ToString(), true, false);
        }

        /// <summary>
        /// Returns false when no hint was recorded for the act, including act 0 or any act never
        /// played.
        /// </summary>
        bool GetHintUsed(int act)
        {
            bool bHintUsed = false;
            if (Profile.IsGlobalVarExist("_HintUsed_Act_" + act.ToString(), false))
            {
                bHintUsed = Profile.LoadGlobalVar<bool>("_HintUsed_Act_" + act.ToString(), false);
            }
            return bHintUsed;
        }

        bool CheckAllFacts_Act1_Finded()
        {
            // A null collection gives false. Items with NotificationEnabled off are skipped, so an
            // empty or fully skipped collection gives true.
            bool bAllFinded = false;
            Collection facts = collectionsList.Sisters_Facts;
            if (facts != null)
            {
                bAllFinded = true;

                foreach (CollectionItem item in facts.GetAllItems())
                {
                    if (!item.NotificationEnabled)
                        continue;

                    if (!item.Collected)
                    {
                        bAllFinded = false;
                        break;
                    }
                }
            }

            return bAllFinded;
        }

        bool CheckAllFacts_Act2_Finded()
        {
            bool bAllFinded = false;
            Collection facts = collectionsList.Mothers_Facts;
            if (facts != null)
            {
                // Act 2 is entries 1 to 16 of the Mothers collection, and && stops at the first
                // uncollected entry.
                bAllFinded = facts.GetItem("Diary_Mothers_1_1").Collected
                    && facts.GetItem("Diary_Mothers_1_2").Collected
                    && facts.GetItem("Diary_Mothers_1_3").Collected
                    && facts.GetItem("Diary_Mothers_1_4").Collected
                    && facts.GetItem("Diary_Mothers_1_5").Collected
                    && facts.GetItem("Diary_Mothers_1_6").Collected
                    && facts.GetItem("Diary_Mothers_1_7").Collected
                    && facts.GetItem("Diary_Mothers_1_8").Collected
                    && facts.GetItem("Diary_Mothers_1_9").Collected
                    && facts.GetItem("Diary_Mothers_1_10").Collected
                    && facts.GetItem("Diary_Mothers_1_11").Collected
                    && facts.GetItem("Diary_Mothers_1_12").Collected
                    && facts.GetItem("Diary_Mothers_1_13").Collected
                    && facts.GetItem("Diary_Mothers_1_14").Collected
                    && facts.GetItem("Diary_Mothers_1_15").Collected
                    && facts.GetItem("Diary_Mothers_1_16").Collected;
            }

            return bAllFinded;
        }

        bool CheckAllFacts_Act3_Finded()
        {
            bool bAllFinded = false;
            Collection facts = collectionsList.Mothers_Facts;
            if (facts != null)
            {
                // Act 3 is entries 17 to 20 of the same Mothers collection used for act 2.
                bAllFinded = facts.GetItem("Diary_Mothers_1_17").Collected
                    && facts.GetItem("Diary_Mothers_1_18").Collected
                    && facts.GetItem("Diary_Mothers_1_19").Collected
                    && facts.GetItem("Diary_Mothers_1_20").Collected;
            }

            return bAllFinded;
        }

        /// <summary>
        /// Uses the same rule as act 1 but has no early exit, so it scans every item; the result is
        /// the same.
        /// </summary>
        bool CheckAllFacts_Bonus_Finded()
        {
            bool bAllFinded = false;
            Collection facts = collectionsList.Admissions_Facts;
            if (facts != null)
            {
                bAllFinded = true;

                foreach (CollectionItem item in facts.GetAllItems())
                {
                    if (!item.NotificationEnabled)
                        continue;

                    if (!item.Collected)
                        bAllFinded = false;
                }
            }

            return bAllFinded;
        }

        /// <summary>
        /// Awards AllAchievements when every other achievement is collected. A group counts only if
        /// all its sub-items are, and the scan stops at the first miss. An empty achievement list
        /// also awards it.
        /// </summary>
        void CheckBoss()
        {
            bool allFinded = true;

            foreach (CollectionItem item in Achievements.GetInstance().GetAllItems())
            {
                if (item.IsGroup)
                {
                    bool allGroupFinded = true;
                    foreach (CollectionItem subItem in item.ItemsInGroup)
                    {
                        if (!subItem.Collected)
                        {
                            allGroupFinded = false;
                            break;
                        }
                    }

                    if (allGroupFinded == false)
                    {
                        allFinded = false;
                        break;
                    }
                }
                else
                {
                    // AllAchievements itself is skipped; otherwise the check could never pass
                    // before it is set.
                    if (item.Name == "AllAchievements")
                        continue;

                    if (!item.Collected)
                    {
                        allFinded = false;
                        break;
                    }
                }
            }

            if (allFinded)
            {
                Achievements.GetInstance().SetItemCollected("AllAchievements", true, false);
            }
        }

        void HandleOnActionExecute(advAction action)
        {
            // Saves the Expert finish when the action executes, so the later main menu check can
            // award FinishMainGameExpert even if the difficulty changes afterwards.
            if (action && action.Name == "FinishMainGame" && SingletonMB<GameManager>.Instance.GetDifficulty() == GameManager.GameDifficulty.Expert)
            {
                Profile.SaveGlobalVar<bool>("MainGameExpertFinished", true, false);
            }
        }
    }
}
