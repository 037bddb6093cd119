/*
 * Tracks the game's open levels as a stack in which the last entry is the current level and older
 * entries are paused, raising static events as levels are activated, deactivated, paused or all
 * closed. SceneManager load and unload events feed OnLevelLoad and OnLevelUnload, which treat any
 * level opened over another as a zoom. Gameplay and movement locks are reference counts, so each
 * lock must be matched by one unlock. Difficulty and the last played level are kept in Profile
 * global variables. LevelLoader carries out level switches, either directly or with a fade that
 * hides the old scenes, finishes an async load and unloads the old scenes once the fade-out ends.
 */
using System.Collections.Generic;
using System.Collections;
using Adv;
using UnityEngine;

namespace PRIRATIX
{
    public class GameManager : SingletonMB<GameManager>
    {
        public enum GameDifficulty
        {
            Casual,
            Hard,
            Expert
        }

        /// <summary>
        /// Used when no valid difficulty is stored; GetDifficulty saves it back in that case.
        /// </summary>
        public const GameDifficulty DifficultyDefault = GameDifficulty.Hard;

        public delegate void DifficultyHandler(GameDifficulty newDifficulty, GameDifficulty oldDifficulty);

        public static event DifficultyHandler OnDifficultyChanged;

        public delegate void LevelPausedHandler(RootObject level, bool bPause);

        public static event LevelPausedHandler OnLevelPaused;

        public delegate void LevelHandler(RootObject level, bool bZoom);

        public static event LevelHandler OnLevelActivated;

        public static event LevelHandler OnLevelDeactivated;

        public delegate void AllLevelsCloseHandler();

        public static event AllLevelsCloseHandler OnAllLevelsDeactivated;

        public delegate void CloseZoomHandler(RootObject level);

        public static event CloseZoomHandler OnZoomClose;

        public delegate void LockGameplayHandler(bool bLockGameplay);

        public static event LockGameplayHandler OnLockGameplay;

        /// <summary>
        /// Reference counts behind LockGameplay and LockMove; a value above zero means locked.
        /// </summary>
        private int _refLockGameplay = 0;
        private int _refLockMove = 0;

        private List<RootObject> gameLevels = new List<RootObject>();

        public List<RootObject> GameLevels
        {
            get { return gameLevels; }
        }

        public int NumDifficultyLevels = 3;

        /// <summary>
        /// Each true adds one to the count and each false takes one away, so nested callers stay
        /// locked until all have released. OnLockGameplay fires only when the locked state flips:
        /// true, true, false leaves the count at 1, still locked, and the event has fired once.
        /// </summary>
        public bool LockGameplay
        {
            get { return _refLockGameplay > 0; }
            set
            {
                bool bOld = LockGameplay;

                if (value)
                {
                    _refLockGameplay++;
                }
                else
                {
                    _refLockGameplay--;
                }

                if ((LockGameplay != bOld) && (OnLockGameplay != null))
                {
                    OnLockGameplay(LockGameplay);
                }

                // Logged after the event check; the count is left negative and stays unlocked
                // until enough true calls bring it back above zero.
                if (_refLockGameplay < 0)
                {
                    Debug.LogError("_refLockGameplay = " + _refLockGameplay);
                } 
            }
        }

        /// <summary>
        /// Same counting as LockGameplay but raises no event; StartLevel, CloseZoom, SetZoomVisible
        /// and StartCutscene do nothing while it is above zero.
        /// </summary>
        public bool LockMove
        {
            get { return _refLockMove > 0; }
            set
            {
                if (value)
                {
                    _refLockMove++;
                }
                else
                {
                    _refLockMove--;
                }

                if (_refLockMove < 0)
                {
                    Debug.LogError("_refLockMove = " + _refLockMove);
                } 
            }
        }

        /// <summary>
        /// Takes one gameplay lock and releases it after the given real-time delay through a
        /// coroutine on this object.
        /// </summary>
        public void LockGameplayForAWhile(float lockTimeInSec)
        {
            StartCoroutine(LockGameplayCoroutine(lockTimeInSec));
        }

        IEnumerator LockGameplayCoroutine(float lockTimeInSec)
        {
            GameManager.Instance.LockGameplay = true;
            yield return new WaitForSeconds(lockTimeInSec);
            GameManager.Instance.LockGameplay = false;
        }

        /// <summary>
        /// Stored in the profile's global variables under "_CurrentLevelName_Saved"; StartGame
        /// resumes from it and LevelLoader writes it when a non-zoom switch completes.
        /// </summary>
        public string LastLevelName
        {
            get
            {
                return Profile.LoadGlobalVar<string>("_CurrentLevelName_Saved", false);
            }
            set { Profile.SaveGlobalVar<string>("_CurrentLevelName_Saved", value); }
        }

        private bool _SingleLevelMode = false;
        private GameDifficulty DifficultyInSingleLevelMode;

        private bool _TestMode = false;

        /// <summary>
        /// The setter snapshots the difficulty before changing the mode, because GetDifficulty
        /// returns that snapshot while the mode is on. Turning the mode on or off also sets
        /// Profile.TempProfileMode.
        /// </summary>
        public bool IsSingleLevelMode
        {
            get
            {
                return _SingleLevelMode;
            }
            set
            {
                DifficultyInSingleLevelMode = GetDifficulty();
                _SingleLevelMode = value;
                Profile.TempProfileMode = value;
                Debug.Log("IsSingleLevelMode = " + value);
            }
        }

        public bool IsTestMode
        {
            get
            {
                return _TestMode;
            }
            set
            {
                _TestMode = value;
            }
        }

        /// <summary>
        /// Subscribes to SceneManager's level and scene-unload events and to action execution, so
        /// the level stack follows every scene load and unload.
        /// </summary>
        private GameManager()
        {
            SceneManager.OnLevelLoad += OnLevelLoad;
            SceneManager.OnLevelUnload += OnLevelUnload;
            SceneManager.OnAllScenesUnload += OnAllLevelsUnload;
            SceneManager.OnAllLevelsUnload += OnAllLevelsUnload;
            
            advActionsManager.OnActionExecute += OnActionExecute;
        }

        void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
        }

        /// <summary>
        /// While the "Add item" cheat is on, each executed action refills missing important items
        /// for every open level.
        /// </summary>
        private void OnActionExecute(advAction action)
        {
            if (CheatsManager.Instance.GetCheatOn("Add item"))
            {
                // show all items on execute 
                foreach (RootObject rootObj in gameLevels)
                {
                    AddImportantItems(rootObj);    
                }
            }
        }

        /// <summary>
        /// A level loaded while another is already open counts as a zoom; the first level on an
        /// empty stack does not.
        /// </summary>
        public void OnLevelLoad(RootObject level)
        {
            LevelActivate(level, gameLevels.Count > 0);
        }

        /// <summary>
        /// Only tracked levels are handled; it counts as a zoom close when at least one other level
        /// remains beneath it.
        /// </summary>
        public void OnLevelUnload(RootObject level)
        {
            if (gameLevels.Contains(level))
            {
                LevelDeactivate(level, gameLevels.Count > 1);
            }
        }

        private void OnAllLevelsUnload()
        {
            AllLevelsDeactivated();
        }

        /// <summary>
        /// Pauses every open level that is not yet paused, raising OnLevelPaused for each, then
        /// pushes the new level so it becomes the current one.
        /// </summary>
        private void LevelActivate(RootObject level, bool bZoom)
        {
            foreach (RootObject obj in gameLevels)
            {
                if (obj != null && !obj.bPaused)
                {
                    obj.bPaused = true;
                    if (OnLevelPaused != null)
                        OnLevelPaused(obj, true);
                }
            }

            if (level!=null)
                gameLevels.Add(level);

            // Cursor
            if (!bZoom)
                PlayerCursor.ResetCursor();

            // For cheat: add items
            if (CheatsManager.Instance.GetCheatOn("Add item"))
            {
                AddImportantItems(level);
            }

            // Call event
            if (OnLevelActivated != null)
            {
                OnLevelActivated(level, bZoom);
            }
        }

        /// <summary>
        /// Pops the level, raises OnLevelDeactivated, then unpauses whichever level is now on top
        /// and raises OnLevelPaused with false for it.
        /// </summary>
        private void LevelDeactivate(RootObject level, bool bZoom)
        {
            gameLevels.Remove(level);

            if (OnLevelDeactivated != null)
            {
                OnLevelDeactivated(level, bZoom);
            }

            RootObject currLevel = GetCurrentLevel();
            if (currLevel != null)
            {
                if (currLevel.bPaused)
                {
                    currLevel.bPaused = false;
                    if (OnLevelPaused != null)
                        OnLevelPaused(currLevel, false);
                }
            }
        }

        /// <summary>
        /// Empties the stack without pausing or unpausing anything, then destroys the object tagged
        /// "PersistentEngine" if one exists.
        /// </summary>
        public void AllLevelsDeactivated()
        {
            gameLevels.Clear();
            if (OnAllLevelsDeactivated != null)
            {
                OnAllLevelsDeactivated();
            }
            // Delete persistent engine
            GameObject obj = GameObject.FindGameObjectWithTag("PersistentEngine");
            if (obj)
            {
                Destroy(obj);
            }
        }

        /// <summary>
        /// Returns the top of the stack or null when it is empty. A destroyed or null top entry is
        /// logged and switches off the "Auto" cheat before null is returned.
        /// </summary>
        public RootObject GetCurrentLevel()
        {
            RootObject rootObj = null;
            
            if (gameLevels.Count > 0)
            {
                rootObj = gameLevels[gameLevels.Count - 1];
                if (rootObj == null)
                {
                    Debug.LogError("GameManager:: gameLevels[gameLevels.Count - 1] == null");
                    CheatsManager.Instance.SetCheatOn("Auto", false);
                }
            }

            return rootObj;
        }
        public string GetCurrentLevelName()
        {
            string levelName = string.Empty;
            RootObject curLevel = GetCurrentLevel();
            if (curLevel != null)
            {
                levelName = curLevel.name;
            }

            return levelName;
        }
        public string GetCurrentChapterName()
        {
            string chapterName = string.Empty;
            RootObject curLevel = GetCurrentLevel();
            if (curLevel)
            {
                chapterName = GetChapterName(curLevel.name);
            }

            return chapterName;
        }

        /// <summary>
        /// Returns the text before the first underscore: "Castle_Hall_Zoom" gives "Castle", and a
        /// name without underscores is returned whole.
        /// </summary>
        public string GetChapterName(string levelName)
        {
            string[] names = levelName.Split('_');
            if (names.Length > 0)
            {
                return names[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the actions for the scene named after the level object and, for each important
        /// one not yet executed whose item the player lacks, adds the item TotalCount times and
        /// tells the inventory visual, if present, about it.
        /// </summary>
        private void AddImportantItems(RootObject level)
        {
            string curSceneName = level.gameObject.name;

            List<advAction> actions = advActionsManager.GetInstance().GetLocationActions(curSceneName);
            if (actions != null)
            {
                foreach (advAction curAction in actions)
                {
                    if (curAction.UseItem != null
                        && curAction.IsImportant
                        && !curAction.GetExecuted()
                        && !advInventoryManager.LoadPlayerHaveItem(curAction.UseItem))
                    {
                        for (int i = 0; i < curAction.UseItem.TotalCount; ++i)
                        {
                            advInventoryManager.AddPlayerItem(curAction.UseItem);
                        }

                        advInventoryVisual_Base inventory = FindObjectOfType<advInventoryVisual_Base>();
                        if (inventory)
                        {
                            inventory.OnItemAdded(curAction.UseItem, new Vector3(0, 0, 0), false);
                        }
                    }
                }
            }
        }

        // DIFFICULTY
        public void SetDifficulty(GameDifficulty difficulty)
        {
            // Hard is reported as the old value when nothing has been stored yet.
            GameDifficulty oldDifficulty = GameDifficulty.Hard;

            if (Profile.IsGlobalVarExist("GameDifficulty"))
            {
                oldDifficulty = (GameDifficulty)Profile.LoadGlobalVar<int>("GameDifficulty", false);
            }

            int diff = (int)difficulty;
            Profile.SaveGlobalVar<int>("GameDifficulty", diff);
            // The new value is read back through GetDifficulty, so in single-level mode the event
            // reports the cached difficulty rather than the one just saved.
            GameDifficulty newDifficulty = GetDifficulty();

            if (OnDifficultyChanged != null)
                OnDifficultyChanged(newDifficulty, oldDifficulty);
        }

        /// <summary>
        /// In single-level mode it returns the snapshot taken when the mode was set and ignores the
        /// profile. A stored value outside 0 to NumDifficultyLevels - 1 is replaced: a stored 5
        /// with 3 levels becomes Hard, is saved, and OnDifficultyChanged fires with Hard and the
        /// old value 5. The nested GetDifficulty inside SetDifficulty then reads the saved Hard, so
        /// it does not recurse again.
        /// </summary>
        public GameDifficulty GetDifficulty()
        {
            if (IsSingleLevelMode)
            {
                return DifficultyInSingleLevelMode;
            }

            int retValue = -1;

            if (Profile.IsGlobalVarExist("GameDifficulty"))
            {
                retValue = Profile.LoadGlobalVar<int>("GameDifficulty", false);
            }
            
            if (retValue < 0 || retValue > NumDifficultyLevels - 1)
            {
                retValue = (int)DifficultyDefault;
                SetDifficulty(DifficultyDefault);
            }
            
            return (GameDifficulty)retValue;
        }

        // LEVELS

        public void StartLevel(string sceneName, bool bFader = true, bool bZoom = false, bool bUnloadAllPanels = false)
        {
            if (LockMove)
                return;

            // Zooms keep gesture captures; full switches drop them.
            if (!bZoom)
            {
                GestureManager.Instance.UncaptureAllObjects();
            }

            LevelLoader loader = new LevelLoader(sceneName, bFader, bZoom, bUnloadAllPanels);
            if (loader == null)
                return;

            // If Unity is still loading a level and a fade was asked for, everything is locked and
            // the load is started by a coroutine once loading ends; DelayedStartLoading releases
            // that lock first.
            if(Application.isLoadingLevel && bFader)
            {
                GameManager.Instance.LockGameAll(true);
                CoroutineManager.Instance.AddCoroutine(this, DelayedStartLoading(loader));
            }
            else
            {
                loader.StartLoading();    
            }
        }

        IEnumerator DelayedStartLoading(LevelLoader loader)
        {

            while (Application.isLoadingLevel)
            {
                yield return new WaitForEndOfFrame();
            }
            GameManager.Instance.LockGameAll(false);
            
            if (loader != null)
                loader.StartLoading();
        }


        /// <summary>
        /// Lets the zoom close before the gameplay menu switches.
        /// </summary>
        IEnumerator DelayedChangeGameplayMenu(string menuName, float delay_in_sec)
        {

            yield return new WaitForSeconds(delay_in_sec);
            Adv.advGameplayMenuManager.Instance.ShowGameplayMenu(menuName);
        }

        /// <summary>
        /// When a level lies beneath the zoom (stack at least 2), that level's gameplay menu is
        /// shown 0.5 s later. OnZoomClose fires with the loaded scene before it is unloaded.
        /// </summary>
        public void CloseZoom(string sceneName)
        {
            if(LockMove)
                return;

            GestureManager.Instance.UncaptureAllObjects();
            if (gameLevels.Count > 1)
            {
                string menuName = advGameplayMenuManager.Instance.GetLevelMenu(gameLevels[gameLevels.Count - 2]);
                StartCoroutine(DelayedChangeGameplayMenu(menuName, 0.5f));
            }

            if (OnZoomClose != null)
            {
                OnZoomClose(SceneManager.GetLoadedScene(sceneName));
            }

            SceneManager.Instance.UnloadScene(sceneName, false);
        }

        /// <summary>
        /// Shows or hides an already loaded zoom scene without loading or unloading it, activating
        /// or deactivating its level on the stack. Returns false when movement is locked or the
        /// scene is not loaded, which LevelLoader uses to fall back to a real load.
        /// </summary>
        public bool SetZoomVisible(string sceneName, bool IsVisible)
        {
            if(LockMove)
                return false;
            
            if (!IsVisible)
            {
                GestureManager.Instance.UncaptureAllObjects();
            }


            // The menu of the level beneath the top is shown at once, whether the zoom is being
            // shown or hidden.
            if (gameLevels.Count > 1)
            {
                string menuName = advGameplayMenuManager.Instance.GetLevelMenu(gameLevels[gameLevels.Count - 2]);
                advGameplayMenuManager.Instance.ShowGameplayMenu(menuName);
            }

            bool bResult = false;

            RootObject level = SceneManager.GetLoadedScene(sceneName);
            if (level != null)
            {
                level.gameObject.SetActive(IsVisible);
                level.bPaused = !IsVisible;
                if (IsVisible)
                {
                    LevelActivate(level, true);
                }
                else
                {
                    if (OnZoomClose != null)
                    {
                        OnZoomClose(SceneManager.GetLoadedScene(sceneName));
                    }

                    LevelDeactivate(level, true);
                }

                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// All scenes are unloaded and the panel loaded: with a fader between fade in and fade out,
        /// without one at once.
        /// </summary>
        public void StartCutscene(string sceneName, bool bFader = true)
        {
            if (LockMove)
                return;
            
            if (bFader)
            {
                // Runs three steps in order: fade to black, load the panel, fade back.
                Sequence sequence = Sequence.CreateInstance<Sequence>();
                if (sequence)
                {
                    Fader fader = Fader.Create();

                    sequence.AddSequenceEvent(SequenceEvent_Fader.Create(fader, true));
                    sequence.AddSequenceEvent(SequenceEvent_LoadPanel.Create(sceneName, false, true, true));
                    sequence.AddSequenceEvent(SequenceEvent_Fader.Create(fader, false));

                    SequenceMB sequenceMB = SequenceMB.Create(sequence);
                    if (sequenceMB)
                    {
                        sequenceMB.Run();
                    }
                }
            }
            else
            {
                SceneManager.Instance.UnloadAllScenes(true);
                SceneManager.Instance.LoadPanel(sceneName);
            }
        }

        public void ShowTutorialPanel(string textID)
        {
            var tp = GetTutorialPanel();
            if (tp != null)
            {
                tp.SetText(textID);
            }
        }

        /// <summary>
        /// Cycles hint variants: with count 3 the shown suffixes go _0, _1, _2, then back to _0 on
        /// the next call, or stay on _2 without loop.
        /// </summary>
        public void ShowTutorialPanel(string textID, int count, bool loop)
        {
            int index = 0;
            if (Profile.IsLocalVarExist("_Tutorial_Index", "Tutorial"))
            {
                index = Profile.LoadLocalVar<int>("_Tutorial_Index", "Tutorial") + 1;
                if (index > count - 1)
                {
                    index = loop ? 0 : count - 1;
                }
            }

            ShowTutorialPanel(textID + "_" + index);
            Profile.SaveLocalVar<int>("_Tutorial_Index", index, "Tutorial");
        }

        /// <summary>
        /// Reuses the panel already in the scene unless it is closing, in which case a new one is
        /// created.
        /// </summary>
        private advTutorialPanel GetTutorialPanel()
        {
            advTutorialPanel tp = null;
            tp = FindObjectOfType<advTutorialPanel>();
            if (tp == null || tp.IsClosing)
            {
                tp = advTutorialPanel.Create();
            }

            return tp;
        }

        /// <summary>
        /// Sets the app pause, input state lock, gameplay lock and action-execution lock together;
        /// because LockGameplay is counted, every true call must later be matched by a false.
        /// </summary>
        public void LockGameAll(bool b)
        {
            gzApplication.IsPaused = b;
            gzInputManager.LockChangeState = b;
            GameManager.Instance.LockGameplay = b;

            if (advActionsManager.GetInstance())
                advActionsManager.GetInstance().LockActionsExecute = b;
        }

        /// <summary>
        /// Unloads all scenes and destroys every running SequenceMB object before starting. It
        /// resumes LastLevelName with a fade and unloads all panels; when that name is null it
        /// plays the two intro cutscenes and then opens "Intro_Room".
        /// </summary>
        public void StartGame()
        {
            // Start Game
            SceneManager.Instance.UnloadAllScenes(true);
            var list = FindObjectsOfType<SequenceMB>();
            if (list != null)
            {
                foreach (var seq in list)
                {
                    GameObject.DestroyObject(seq.gameObject);
                }
            }

            string sceneName = GameManager.Instance.LastLevelName;
            if (sceneName != null)
            {
                GameManager.Instance.StartLevel(sceneName, true, false, true);
            }
            else
            {
                Sequence sequence = Sequence.CreateInstance<Sequence>();
                if (sequence)
                {
                    sequence.AddSequenceEvent(SequenceEvent_RunCutscene.Create("Main_Intro_Full_Part1"));
                    sequence.AddSequenceEvent(SequenceEvent_RunCutscene.Create("Main_Intro_Full_Part2"));
                    sequence.AddSequenceEvent(SequenceEvent_RunLevel.Create("Intro_Room", true, false, true));

                    SequenceMB sequenceMB = SequenceMB.Create(sequence);
                    if (sequenceMB)
                    {
                        sequenceMB.Run();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Performs one level switch for StartLevel. Without a fade it loads or shows the scene
    /// directly. With a fade the order is: block input, start the async load held at activation,
    /// hide old scenes and allow activation when fade-in ends, start fade-out once the new scene
    /// reports in, and unload old scenes and unblock input when fade-out ends.
    /// </summary>
    public class LevelLoader
    {
        /// <summary>
        /// Holds only the buttons this loader switched off, so unblocking re-enables exactly those
        /// and leaves already disabled ones alone.
        /// </summary>
        private List<ButtonBase> DisabledButtons = new List<ButtonBase>();

        private string SceneName;
        private bool IsFader = true;
        private bool IsZoom;
        private bool UnloadAllPanels;

        private FadeSimple mFader;
        
        private List<RootObject> oldLevels;
        private List<RootObject> oldPanels;

        private AsyncOperation mOperation;

        public LevelLoader(string sceneName, bool bFader = true, bool bZoom = false, bool bUnloadAllPanels = false)
        {
            SceneName = sceneName;
            IsFader = bFader;
            IsZoom = bZoom;
            UnloadAllPanels = bUnloadAllPanels;
        }

        /// <summary>
        /// Shared by every loader; a scene name stays here from the start of a faded load until its
        /// fade-out ends, which rejects a second faded load of the same scene meanwhile.
        /// </summary>
        private static List<string> mSceneInProgress = new List<string>();

        public static int GetSceneCountProgress()
        {
            return mSceneInProgress.Count;
        }

        public void StartLoading()
        {
            if (IsFader)
            {
                LoadingWithFader();
            }
            else
            {
                LoadingWithoutFader();
            }
        }

        /// <summary>
        /// Takes one LockGameAll, which UnblockAllButtonsBase releases.
        /// </summary>
        void BlockAllButtonsBase()
        {
            GameManager.Instance.LockGameAll(true);

            DisabledButtons.Clear();

            GestureManager.Instance.ResetMouseOver();
            PlayerCursor.ResetCursor();

            ButtonBase[] allButtons = UnityEngine.Object.FindObjectsOfType<ButtonBase>();
            foreach (ButtonBase button in allButtons)
            {
                if (button && button.IsButtonEnabled())
                {
                    button.SetButtonEnabled(false, true);
                    DisabledButtons.Add(button);
                }
            }

        }

        void UnblockAllButtonsBase()
        {
            foreach (ButtonBase button in DisabledButtons)
            {
                if (button != null)
                {
                    button.SetButtonEnabled(true, true);
                }
            }

            GameManager.Instance.LockGameAll(false);
        }


        private void LoadingWithFader()
        {
            Debug.Log("Start level with fader");

            if (mSceneInProgress.Contains(SceneName))
            {
                Debug.LogError("LoadingWithFader scene is already in progress " + SceneName);
                return;
            }
            mSceneInProgress.Add(SceneName);


            // The fade camera survives scene loads and gets depth 9999 so it renders above the
            // scene cameras.
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("CameraFadeSimple")) as GameObject;
            if (obj)
            {
                UnityEngine.Object.DontDestroyOnLoad(obj);

                mFader = obj.GetComponentInChildren<FadeSimple>();
                Camera cam = obj.GetComponent<Camera>();
                if (cam)
                {
                    cam.depth = 9999;
                }

                if (mFader)
                {
                    mFader.SetGUIDraw(true);
                    mFader.alphaMax = 1.0f;
                    mFader.vel = 2.25f;
                    mFader.SetBlockOnEnd(true);
                    BlockAllButtonsBase();
                    mFader.OnFadeEnd += FadeEnd;
                }
            }

            // Unloading all game levels
            for (int i = GameManager.Instance.GameLevels.Count - 1; i >= 0; i--)
            {
                GameManager.Instance.OnLevelUnload(GameManager.Instance.GameLevels[i]);
            }
            // Snapshots the currently loaded levels and panels before the new scene arrives, so
            // only these are hidden and unloaded later.
            oldLevels = SceneManager.GetLoadedScenesByType(RootObject.SceneType.GameLevel);
            oldPanels = SceneManager.GetLoadedScenesByType(RootObject.SceneType.Interface);

            Debug.Log("Start load " + SceneName);

            bool sceneLoaded = false;
            // Either event for this scene name ends the wait; SceneFinished unsubscribes both so
            // it runs once.
            StaticEvents.OnSceneInitialized += SceneLoaded;
            SceneManager.OnSceneUnload += OnSceneUnload;

            Application.backgroundLoadingPriority = ThreadPriority.Low;

            Resources.UnloadUnusedAssets();
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Optimized);

            // When the fader reports IsHandlerWait, the load and background priorities are raised
            // to High. At 0.9 progress the operation is stored once and the fader's block on end
            // is released; OnFadeIn then sets allowSceneActivation to let the load finish.
            SceneManager.Instance.LoadLevelAsync(SceneName, (val, op) =>
            {
                if (mFader != null && mFader.IsHandlerWait() && op != null)
                {
                    if (!op.priority.Equals(ThreadPriority.High))
                    {
                        op.priority = (int)ThreadPriority.High;
                        Application.backgroundLoadingPriority = ThreadPriority.High;
                    }
                }

                if (val >= 0.9f && mFader != null && !sceneLoaded)
                {
                    sceneLoaded = true;
                    mOperation = op;

                    mFader.SetBlockOnEnd(false);
                }
            }, false, false, ThreadPriority.Low);
        }

        void OnSceneUnload(RootObject scene)
        {
            // Names are compared case-insensitively.
            if(scene.name.ToLower()!= SceneName.ToLower())
                return;

            SceneFinished();
        }

        void SceneLoaded(RootObject scene)
        {
            if(scene.name.ToLower()!=SceneName.ToLower())
                return;

            SceneFinished();
        }

        void SceneFinished()
        {
            SceneManager.OnSceneUnload -= OnSceneUnload;
            StaticEvents.OnSceneInitialized -= SceneLoaded;
            SceneManager.Instance.StartCoroutine(FadeOutDelay());
        }

        /// <summary>
        /// Starts the fade-out only 0.1 s after the scene reports in and once Unity is no longer
        /// loading.
        /// </summary>
        IEnumerator FadeOutDelay()
        {
            yield return new WaitForSeconds(0.1f);

            while (Application.isLoadingLevel)
            {
                yield return new WaitForEndOfFrame();
            }

            if (mFader != null)
            {
                mFader.SetFade(false);
            }
        }

        /// <summary>
        /// Runs when the screen is fully faded. It deactivates old levels and, when asked, old
        /// panels, except the one whose name matches the menu comparer's rootSceneName. Entries
        /// that are null, destroyed or closing are skipped.
        /// </summary>
        void OnFadeIn()
        {
            if (oldLevels != null)
            {
                foreach (RootObject oldObj in oldLevels)
                {
                    if (oldObj == null || oldObj.gameObject == null || oldObj.bClosing)
                        continue;

                    oldObj.gameObject.SetActive(false);
                }
            }

            if (oldPanels != null)
            {
                if (UnloadAllPanels)
                {
                    foreach (RootObject oldObj in oldPanels)
                    {
                        if (oldObj == null || oldObj.gameObject == null || oldObj.bClosing)
                            continue;

                        if (advGameplayMenuManager.Instance
                            && advGameplayMenuManager.Instance.GetMenuComparer()
                            && advGameplayMenuManager.Instance.GetMenuComparer().rootSceneName == oldObj.name)
                            continue;

                        oldObj.gameObject.SetActive(false);
                    }
                }
            }

            if (mOperation != null && !mOperation.allowSceneActivation)
            {
                mOperation.allowSceneActivation = true; // Finish level loading
            }
        }


        /// <summary>
        /// After fade-out it unloads the scenes that were hidden, records the new scene as
        /// LastLevelName, frees the scene name and unblocks input.
        /// </summary>
        private void FadeEnd(bool isFadeIn)
        {
            if (isFadeIn)
            {
                OnFadeIn();
            }
            else
            {
                foreach (RootObject oldObj in oldLevels)
                {
                    if (oldObj == null || oldObj.gameObject == null || oldObj.bClosing)
                        continue;

                    SceneManager.Instance.UnloadScene(oldObj, true);
                }

                if (UnloadAllPanels)
                {
                    foreach (RootObject oldObj in oldPanels)
                    {
                        if (oldObj == null || oldObj.gameObject == null || oldObj.bClosing)
                            continue;

                        if (advGameplayMenuManager.Instance
                            && advGameplayMenuManager.Instance.GetMenuComparer()
                            && advGameplayMenuManager.Instance.GetMenuComparer().rootSceneName == oldObj.name)
                            continue;

                        SceneManager.Instance.UnloadScene(oldObj, true);
                    }
                }

                GameManager.Instance.LastLevelName = SceneName;

                if (mFader != null)
                {
                    mFader.OnFadeEnd -= FadeEnd;
                    if (mSceneInProgress.Contains(SceneName))
                    {
                        mSceneInProgress.Remove(SceneName);
                    }
                    UnblockAllButtonsBase();
                }
            }
        }

        /// <summary>
        /// A zoom is first shown if it is already loaded and only loaded additively when it is not.
        /// A full switch records LastLevelName and unloads all game levels before loading.
        /// </summary>
        private void LoadingWithoutFader()
        {
            if (UnloadAllPanels)
            {
                SceneManager.Instance.UnloadAllPanels();
            }

            if (IsZoom)
            {
                //load zoom this additively after real scene is loaded 
                if (!GameManager.Instance.SetZoomVisible(SceneName, true))
                {
                    SceneManager.Instance.LoadLevel(SceneName, true);
                }
            }
            else
            {
                // Saving last level
                GameManager.Instance.LastLevelName = SceneName;
                SceneManager.Instance.UnloadAllGameLevels();
                SceneManager.Instance.LoadLevel(SceneName);
            }
        }
    }
}
