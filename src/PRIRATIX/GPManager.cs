/*
 * Mirrors the game's own achievement records to Google Play Games. Start runs only once per
 * process, because isInit is static. It builds a name-keyed achievement table, activates the Play
 * Games platform and signs in, then FirstCheckAchiev compares remote state with local state.
 * Collection and value-change events, plus that comparison, queue names through UnlockAchievement.
 * Update sends queued entries one at a time, and achievementInProcess blocks new requests until
 * the current callback returns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

using ZENNOTO;

namespace PRIRATIX
{
	[DisallowMultipleComponent]
	public class GPManager : SingletonMB<GPManager>
	{
		static bool isInit = false;
		/// <summary>
		/// Set only when the remote load returns at least one achievement; Update sends nothing
		/// until then.
		/// </summary>
		static bool isAchievChecked = false;

		Dictionary<string, SteamManager.Achievement> m_Achievements;
		/// <summary>
		/// Pending names. UnlockAchievement appends without a duplicate check, and Update reads the
		/// list from the last entry backward.
		/// </summary>
		List<string> mAchievementsToUnlockStack;
		/// <summary>
		/// Maps each game achievement name to its Play Games ID. Update logs and drops any queued
		/// name without an entry here.
		/// </summary>
		Dictionary<string, string> mLinkedAchievements;

		/// <summary>
		/// Non-empty while a report or increment is awaiting its callback; Update starts nothing
		/// while it is set.
		/// </summary>
		string achievementInProcess;

		public GPManager()
		{
			mAchievementsToUnlockStack = new List<string>();
			mLinkedAchievements = new Dictionary<string, string>()
			{
				{"HO_FinishTime", "CgkIutb_upgMEAIQAQ"},
				{"HO_FinishTime_Several", "CgkIutb_upgMEAIQAg"},
				{"HO_FinishTime_All", "CgkIutb_upgMEAIQAw"},
				{"HO_WithoutHint", "CgkIutb_upgMEAIQBA"},
				{"HO_WithoutHint_Several", "CgkIutb_upgMEAIQBQ"},
				{"HO_WithoutHint_All", "CgkIutb_upgMEAIQBg"},
				{"PZ_SolveTime", "CgkIutb_upgMEAIQBw"},
				{"PZ_SolveTime_Several", "CgkIutb_upgMEAIQCA"},
				{"PZ_SolveTime_All", "CgkIutb_upgMEAIQCQ"},
				{"PZ_WithoutSkip", "CgkIutb_upgMEAIQCg"},
				{"PZ_WithoutSkip_Several", "CgkIutb_upgMEAIQCw"},
				{"PZ_WithoutSkip_All", "CgkIutb_upgMEAIQDA"},
				{"Act_WithoutHint", "CgkIutb_upgMEAIQDQ"},
				{"Act_WithoutHint_Several", "CgkIutb_upgMEAIQDg"},
				{"Act_WithoutHint_All", "CgkIutb_upgMEAIQDw"},
				{"Act_WithoutHint_Bonus", "CgkIutb_upgMEAIQEA"},
				{"NonStop_Time1", "CgkIutb_upgMEAIQEQ"},
				{"NonStop_Time2", "CgkIutb_upgMEAIQEg"},
				{"NonStop_All", "CgkIutb_upgMEAIQEw"},
				{"NonStop_Bonus", "CgkIutb_upgMEAIQFA"},
				{"CutScene1", "CgkIutb_upgMEAIQFQ"},
				{"CutScene2", "CgkIutb_upgMEAIQFg"},
				{"CutScene3", "CgkIutb_upgMEAIQFw"},
				{"CertainPartGame1", "CgkIutb_upgMEAIQGA"},
				{"CertainPartGame2", "CgkIutb_upgMEAIQGQ"},
				{"CertainPartGame3", "CgkIutb_upgMEAIQGg"},
				{"CertainPartGame4", "CgkIutb_upgMEAIQGw"},
				{"CertainPartGame5", "CgkIutb_upgMEAIQHA"},
				{"OneCollectible", "CgkIutb_upgMEAIQHQ"},
				{"HalfTheCollectibles", "CgkIutb_upgMEAIQHg"},
				{"AllCollectibles", "CgkIutb_upgMEAIQHw"},
				{"Fact", "CgkIutb_upgMEAIQIA"},
				{"AllFactsAct", "CgkIutb_upgMEAIQIQ"},
				{"AllFactsGame", "CgkIutb_upgMEAIQIg"},
				{"AllFactsBonus", "CgkIutb_upgMEAIQIw"},
				{"FinishMainGame", "CgkIutb_upgMEAIQJA"},
				{"FinishMainGameExpert", "CgkIutb_upgMEAIQJQ"},
				{"FinishBonusChapter", "CgkIutb_upgMEAIQJg"},
				{"WatchCredits", "CgkIutb_upgMEAIQJw"},
				{"AllAchievements", "CgkIutb_upgMEAIQKA"},
			};

			achievementInProcess = string.Empty;
		}

		/// <summary>
		/// Stored in PlayerPrefs under "GPManager", 0 when absent. A failed sign-in stores 1, and
		/// Start only tries sign-in while it is 0. So the one place here that resets it, a
		/// successful sign-in, no longer runs in later sessions.
		/// </summary>
		public int Locked{
			get{
				if(PlayerPrefs.HasKey("GPManager")){
					return PlayerPrefs.GetInt("GPManager");
				}else
				{
					return 0;
				}
			}
			set{
				PlayerPrefs.SetInt("GPManager",value);
			}
		}


		void Start()
		{
			DontDestroyOnLoad(gameObject);
			if (!isInit)
			{
				isInit = true;
				if (Achievements.GetInstance() != null)
	            {
					List<CollectionItem> allAchievements = Achievements.GetInstance().GetAllItems();
					if (allAchievements.Count == 0)
					{
						// isInit is already true, so returning here skips platform activation and
						// sign-in for the rest of the process.
						return;
					}

					m_Achievements = new Dictionary<string, SteamManager.Achievement>();
					AchievementsSteam.AddAchievementsToSteam(allAchievements, m_Achievements);
	            }
                //Activate the Google Play Games platform
				GooglePlayGames.PlayGamesPlatform.Activate();
				// authenticate user:
				if (!Social.localUser.authenticated)
				{
					// With no network or Locked set, no sign-in is attempted, and Update stays
					// idle because the user isn't authenticated.
					if (Application.internetReachability != NetworkReachability.NotReachable && Locked == 0)
					{
						Social.localUser.Authenticate((bool success) =>
						{
							if(success){
								Locked = 0;
								FirstCheckAchiev();

							}else{
								Locked = 1;
							}
						} );
					}
				}else{
					FirstCheckAchiev();
				}
			}
		}

		/// <summary>
		/// OnEnable runs before Start, so events can arrive before the table exists, and
		/// UnlockAchievement ignores them then. A new delegate for the same method compares equal,
		/// so the removal in OnDisable matches this one.
		/// </summary>
		void OnEnable()
		{
			if (Achievements.GetInstance())
			{
				Achievements.GetInstance().OnItemCollected += HandleOnItemCollected;
			}
			PRIRATIX.Achievement.OnItemValueChange += new Achievement.ItemValueChangeHandler(HandleOnItemValueChange);
		}

		void OnDisable()
		{
			if (Achievements.GetInstance())
			{
				Achievements.GetInstance().OnItemCollected -= HandleOnItemCollected;
			}
			PRIRATIX.Achievement.OnItemValueChange -= new Achievement.ItemValueChangeHandler(HandleOnItemValueChange);
		}

		void HandleOnItemValueChange(PRIRATIX.Achievement item)
		{
			if (item == null)
			{
				return;
			}
			UnlockAchievement(item.Name);
		}

		void HandleOnItemCollected(CollectionItem item)
		{
			if (item == null)
			{
				return;
			}
			UnlockAchievement(item.Name);
		}

		bool CheckUnlockAchievementExistsInProgress(string id)
		{
			foreach (string str in mAchievementsToUnlockStack)
			{
				if (str == id)
				{
					return true;
				}
			}
			return false;
		}

		public void UnlockAchievement(string id)
		{
			bool notReady = (!isInit || m_Achievements == null);
			if (!notReady)
			{
				bool exists = m_Achievements.ContainsKey(id);
				// Equivalent to exists and not yet unlocked, so unknown names and already-unlocked
				// ones are not queued.
				if (!(!exists || ((exists && m_Achievements[id].GetSteamUnlocked()))))
				{
					mAchievementsToUnlockStack.Add(id);
				}
			}
		}

		public void FirstCheckAchiev()
		{
			if (m_Achievements != null && !isAchievChecked)
			{
				Social.LoadAchievements((IAchievement[] achievements) =>
				{
					Debug.Log("Achievemnt cont "+achievements.Length);
					if(achievements.Length>0){
						isAchievChecked = true;
					}
					// Enumerates a copy so the dictionary can be written during the loop.
					foreach (var a in new List<KeyValuePair<string, SteamManager.Achievement>>(m_Achievements))
					{
						IAchievement ach = null;
						if (mLinkedAchievements.ContainsKey(a.Key))
						{
							string linkedID = mLinkedAchievements[a.Key];
							// There is no break, so the last remote entry with the linked ID wins.
							foreach (var r in achievements)
							{
								if(r.id == linkedID)
								{
									ach = r;
								}
							}
						}
						if(ach == null)
						{
							continue;
						}
						PRIRATIX.Achievement aLinkedAchiev = a.Value.GetLinkedAchiev();

						if(ach.completed){
							SteamManager.Achievement unlocked = a.Value;
							unlocked.SetSteamUnlocked(true);
							m_Achievements[a.Key] = unlocked;
						}else
							if (aLinkedAchiev != null && aLinkedAchiev.Collected)
							{
								UnlockAchievement(a.Key);
							}else
								if(aLinkedAchiev != null && aLinkedAchiev.IsProgress)
								{
									double steamPerc = ach.percentCompleted;
									// The casts avoid integer division: progress 3 of 10 gives 30,
									// so a remote 20 percent queues the name.
									double currPerc = ((double)aLinkedAchiev.ProgressValue / (double)aLinkedAchiev.ConditionValue) * 100.0;
									if ( currPerc> steamPerc)
									{
										UnlockAchievement(a.Key);
									}
								}
					}
				} );
			}
		}

		void UnlockGPAchievement(string id,string realID)
		{
			achievementInProcess = id;
			// Reporting 100 percent unlocks the achievement. The callback works on
			// achievementInProcess, which equals id while this is the only request outstanding. It
			// is cleared even on failure, so a failed name stays queued and is retried on a later
			// frame.
			Social.ReportProgress(realID, 100.0, delegate(bool success)
			{
				if (success)
				{
					Debug.LogError("Unlock achievement steam "+id+string.Empty + achievementInProcess);
					SteamManager.Achievement unlocked = m_Achievements[achievementInProcess];
					unlocked.SetSteamUnlocked(true);
					m_Achievements[achievementInProcess] = unlocked;
					mAchievementsToUnlockStack.Remove(achievementInProcess);
				}
				achievementInProcess = string.Empty;

			});
		}

		void IncGPAchievement(string id, string realID, int steps)
		{
			achievementInProcess = id;
			// Relies on Social.Active being the Play Games platform activated in Start. Success
			// removes the queue entry but doesn't mark the achievement unlocked.
			GooglePlayGames.PlayGamesPlatform platform = (GooglePlayGames.PlayGamesPlatform)Social.Active;
			platform.IncrementAchievement(realID, steps, delegate(bool success)
			{
				if (success)
				{
					Debug.LogError("Change steam progress perc succes " + id + " " + achievementInProcess);
					mAchievementsToUnlockStack.Remove(achievementInProcess);
				}
					achievementInProcess = string.Empty;
			});
		}

		void Update()
		{
			if (!isInit || m_Achievements == null || !isAchievChecked || !Social.localUser.authenticated || !string.IsNullOrEmpty(achievementInProcess))
			{
				return;
			}
			// Walks backward so RemoveAt doesn't shift the indices still to visit. The loop breaks
			// after starting one request, so at most one goes out per frame.
			for (int i = mAchievementsToUnlockStack.Count - 1; i >= 0; i--)
			{
				if (string.IsNullOrEmpty(achievementInProcess))
				{
					string str = mAchievementsToUnlockStack[i];
					if (m_Achievements.ContainsKey(str))
					{
						if (!m_Achievements[str].GetSteamUnlocked())
						{
							string realID = string.Empty;
							PRIRATIX.Achievement linkedAchiev = m_Achievements[str].GetLinkedAchiev();
							if (mLinkedAchievements.ContainsKey(str) && linkedAchiev!=null)
							{
								realID = mLinkedAchievements[str];
							}else{
								Debug.LogError("unlock ach not found"+str);
								mAchievementsToUnlockStack.RemoveAt(i);
								continue;
							}
								
							if(linkedAchiev.IsProgress && !linkedAchiev.Collected)
							{
								GooglePlayGames.PlayGamesPlatform platform = (GooglePlayGames.PlayGamesPlatform)Social.Active;
								GooglePlayGames.BasicApi.Achievement GPAchiev = platform.GetAchievement(realID);
								int maxSteps = linkedAchiev.ConditionValue;

								// Sends only the missing steps: local 7 and remote 5 give an
								// increment of 2. Zero or less means the remote already matches,
								// so the entry is dropped.
								int res = linkedAchiev.ProgressValue - GPAchiev.CurrentSteps;
								Debug.LogError("Change steam progress perc " + str + " " + linkedAchiev.ProgressValue + " " + GPAchiev.CurrentSteps + " res " + res+ " max " + maxSteps);
								if(res <= 0){
									Debug.LogError("Change steam  res<0 ");
									mAchievementsToUnlockStack.RemoveAt(i);
									continue;
								}
								IncGPAchievement(str,realID, res);
								break;
							}else{
								// A name that is neither in progress nor collected stays queued,
								// and the loop moves on to the next one.
								if(linkedAchiev.Collected)
								{
									Debug.LogError("Unlock achievement steam " + str + " real "+realID);
									UnlockGPAchievement(str,realID);
									break;
								}
								
							}
						}
						else
						{
							mAchievementsToUnlockStack.RemoveAt(i);
						}
					}
					else
					{
						mAchievementsToUnlockStack.RemoveAt(i);
					}
				}
				else
				{
					break;
				}
			}
		}
	}

}
