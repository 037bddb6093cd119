using System.Collections.Generic;
using System.Linq;
using Adv;
using OnePF;
using PRIRATIX;
using TF1;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using ZENNOTO;
using static Game.Tests.HiddenObjectTests;

namespace Game.Tests
{
    // Cheats, the debug and test tools, the platform stubs (Steam, Amazon), the rate prompt, the sneak peek
    // and analytics, as a final build (GZ_FINALBUILD, no editor) runs them.
    public class ToolsTests
    {
        /// <summary>
        /// Moves the shared UI camera from SceneTests back to z = -10, away from the objects
        /// Clickable places at z = 0, so Tap can project them through it.
        /// </summary>
        static GameObject Cam()
        {
            GameObject cam = SceneTests.UICam();
            cam.transform.position = new Vector3(0, 0, -10);
            return cam;
        }

        // A clickable NGUI object at x, as an inspector-wired button or toggle is.
        static GameObject Clickable(string name, float x)
        {
            // The unit BoxCollider gives the click something to hit; keeping x apart (-2 and 2
            // below) keeps two buttons in one scene from overlapping.
            GameObject go = Go(name, null, new Vector3(x, 0, 0));
            go.AddComponent<BoxCollider>().size = Vector3.one;
            return go;
        }

        /// <summary>
        /// Projects the object's world position through the UICamera's Camera into screen pixels
        /// and clicks there. The two frames afterwards let the click's handlers run before the
        /// caller asserts.
        /// </summary>
        static void Tap(GameObject go)
        {
            Vector3 s = Object.FindObjectOfType<UICamera>().GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
            StandIn.Click(new Vector2(s.x, s.y));
            StandIn.Frame(2);
        }

        static bool Loaded(string scene) => PRIRATIX.SceneManager.IsSceneLoaded(scene);

        // A component whose fields are set before it wakes, as a scene holds it.
        static T Placed<T>(string name, System.Action<T> set) where T : Component
        {
            GameObject go = Go(name);
            // With the object inactive, Awake and OnEnable wait until it is reactivated, so set
            // fills the fields before any startup code reads them.
            go.SetActive(false);
            T c = go.AddComponent<T>();
            set(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// Builds an in-memory Collection with one CollectionItem per name, each pointing back to
        /// the collection; a repeated name adds a second item.
        /// </summary>
        static Collection Items(string name, params string[] names)
        {
            var c = ScriptableObject.CreateInstance<Collection>();
            c.Name = name;
            foreach (string n in names)
            {
                var item = ScriptableObject.CreateInstance<CollectionItem>();
                item.Name = n; item.Collection = c;
                c.GetAllItems().Add(item);
            }
            return c;
        }

        static void Purchase()
        {
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            OpenIAB.StandInPurchasesSucceed = true;
            Go("Buy").AddComponent<IapPurchaseClick>().OnClick();
            StandIn.Frame(3);
        }

        /// <summary>
        /// In a final build the cheat manager starts inactive, so typing G, Z, Z switches nothing.
        /// The toggle wired to CheatButton.Click still turns the Debug cheat on and off, and
        /// MainMenu shows or hides its debug and reset buttons to match.
        /// </summary>
        [Fact]
        public void CheatsAreRefusedInAFinalBuildButTheDebugToggleStillSwitchesThem()
        {
            GameHost.Boot();
            GameObject debugButton = Go("DebugPanelButton"), resetButton = Go("ResetProfile"), toggle = null;
            GameHost.LoadScene("MainMenu", () =>
            {
                // The menu gets both buttons before it wakes, with the dev demo panel off.
                MainMenu menu = Placed<MainMenu>("MainMenu", m => { m.ShowDevDemoPanel = false; m.DebugPanelButton = debugButton; m.ResetProfileButton = resetButton; });
                toggle = Clickable("DebugCheat", 0);
                CheatButton cheat = toggle.AddComponent<CheatButton>();
                cheat.cheat = "Debug";
                // onChange calls Click on the CheatButton, so each Tap flips the cheat named in
                // its cheat field.
                toggle.AddComponent<UIToggle>().onChange.Add(new EventDelegate(cheat, "Click"));
                return new[] { Cam(), menu.gameObject, toggle, debugButton, resetButton };
            });
            StandIn.Frame(2);
            Assert.False(CheatsManager.Instance.gameObject.activeSelf);
            // Each key is pressed and released with a frame after each edge.
            foreach (KeyCode k in new[] { KeyCode.G, KeyCode.Z, KeyCode.Z })
            {
                StandIn.Key(k, true); StandIn.Frame(); StandIn.Key(k, false); StandIn.Frame();
            }
            Assert.False(CheatsManager.Instance.GetCheatOn("Debug"));
            Assert.False(debugButton.activeSelf);

            Tap(toggle);
            // The cheat was set as Debug and is read as debug, so the test expects cheat names to
            // match regardless of case.
            Assert.True(CheatsManager.Instance.GetCheatOn("debug"));
            Assert.True(debugButton.activeSelf && resetButton.activeSelf);
            Tap(toggle);
            Assert.False(debugButton.activeSelf);
        }

        /// <summary>
        /// The checker acts when its scene loads. With the cheat off nothing is collected. After
        /// the cheat is on and the scene is reloaded, every item counts as collected, including a
        /// member page held only inside a group, and none is left as new.
        /// </summary>
        [Fact]
        public void ACheatCheckerUnlocksTheWholeCollectionAndItsGroupsOnlyWhileItsCheatIsOn()
        {
            GameHost.Boot();
            Collection bonus = Items("Bonus", "Sketches", "Music");
            CollectionItem group = bonus.GetItem("Sketches");
            // The page is put in the group's ItemsInGroup but not in the collection's item list,
            // so its Collected flag shows the unlock reaches into groups.
            CollectionItem page = ScriptableObject.CreateInstance<CollectionItem>();
            page.Name = "Page"; page.Collection = bonus;
            group.IsGroup = true;
            group.ItemsInGroup.Add(page);
            GameHost.LoadScene("Bonus", () => new[] { Placed<boCheatChecker>("checker", c => { c.collection = bonus; c.CheatName = "Bonus"; }).gameObject });
            Assert.False(bonus.IsItemCollected("Music"));

            // Set in lower case while the checker names Bonus, again relying on names matching
            // regardless of case.
            CheatsManager.Instance.SetCheatOn("bonus", true);
            // Unloading and reloading makes a new checker wake with the cheat already on.
            PRIRATIX.SceneManager.Instance.UnloadScene("Bonus");
            GameHost.LoadScene("Bonus", () => new[] { Placed<boCheatChecker>("checker", c => { c.collection = bonus; c.CheatName = "Bonus"; }).gameObject });
            Assert.True(bonus.IsItemCollected("Music"));
            Assert.True(page.Collected);
            Assert.Null(bonus.GetNewItemInCollection());
        }

        /// <summary>
        /// Without the Auto cheat the letter executes nothing over three frames and the time scale
        /// stays 1. Turning the cheat on enables autoplay and test mode, and reloading the letter
        /// executes Continue without a tap.
        /// </summary>
        [Fact]
        public void AutoplayWaitsFromTheStartSoTheLetterWaitsForATapUntilTheAutoCheatIsOn()
        {
            GameHost.Boot();
            advAction go = Action("Continue", "Main_Menu");
            var executed = new List<string>();
            advActionsManager.OnActionExecute += a => executed.Add(a.Name);
            GameHost.LoadScene("Start", () => new[] { Go("loading") });
            // A factory rather than a fixed list, so each load builds a fresh letter with
            // ContinueAction set before it wakes.
            System.Func<IEnumerable<GameObject>> letter = () => new[] { Placed<Main_Letter>("Letter", l => l.ContinueAction = ActionMB("Continue", go)).gameObject };
            GameHost.LoadScene("Letter", letter);
            StandIn.Frame(3);
            Assert.Empty(executed);
            Assert.Equal(1f, Time.timeScale);

            CheatsManager.Instance.SetCheatOn("Auto", true);
            Assert.True(advAutoPlay.Instance.IsEnabled);
            Assert.True(GameManager.Instance.IsTestMode);
            PRIRATIX.SceneManager.Instance.UnloadScene("Letter");
            GameHost.LoadScene("Letter", letter);
            // No frame runs after the reload, so Continue must execute during the load itself.
            Assert.Equal(new[] { "Continue" }, executed);
        }

        /// <summary>
        /// Tapping StartTests leaves the Debug scene and passes through the menu and profile
        /// creation to an expert autoplay run on a profile named PLAYER, with old local vars
        /// cleared. Escape stops the run without opening LogScene, and a results-only button writes
        /// each test's outcome into the LogScene label.
        /// </summary>
        [Fact]
        public void TheStartTestsButtonStartsAnExpertAutoplayRunAndTheResultsButtonReportsEachTest()
        {
            GameHost.Boot();
            // A local var that starting the tests is expected to wipe.
            Profile.SaveLocalVar("Visited", true, "Gate");
            GameHost.AddScene("MainMenu", () => new[]
            {
                Placed<MainMenu>("MainMenu", m => m.ShowDevDemoPanel = false).gameObject,
                Go("menu").AddComponent<boMainMenu>().gameObject, Go("Start").AddComponent<boStartBtn>().gameObject,
            });
            GameHost.AddScene("RenameProfile", () =>
            {
                var create = Go("Create").AddComponent<boRenameProfile>();
                create.gameObject.AddComponent<boCreateProfilePanel>();
                (create.ProfileNameObject = Go("Name")).AddComponent<UILabel>();   // the button writes the default name
                create.ExpertToggle = Go("Expert").AddComponent<UIToggle>();
                return new[] { create.gameObject, create.ProfileNameObject, create.ExpertToggle.gameObject };
            });
            // Assigned only when LogScene is built, which the results button causes; it stays null
            // until then.
            UILabel log = null;
            GameHost.AddScene("LogScene", () =>
            {
                GameObject view = Go("view");
                view.AddComponent<UIScrollView>();
                log = Go("text", view.transform).AddComponent<UILabel>();
                return new[] { view };
            });
            GameObject start = null, results = null;
            GameHost.LoadScene("Debug", () =>
            {
                start = Clickable("StartTests", -2);
                start.AddComponent<boStartTestBtn>();
                return new[] { Cam(), start };
            });
            _ = TestsManager.Instance;   // made when the menu first asked for it
            StandIn.Frame(2);

            Tap(start);
            StandIn.Frame(3);
            Assert.True(TestsManager.Instance.IsTestsStarted);
            // Debug is gone, so the run has moved on to the menu.
            Assert.False(Loaded("Debug"));
            Assert.True(Profile.LoadGlobalVar<bool>("ProfileNamed", false) && !Loaded("RenameProfile"));   // Start pressed, then Create
            Assert.Equal("PLAYER", Profile.GetSelectedProfile());
            Assert.True(advAutoPlay.Instance.IsEnabled);
            Assert.Equal(GameManager.GameDifficulty.Expert, GameManager.Instance.GetDifficulty());
            Assert.False(Profile.IsLocalVarExist("Visited", "Gate"));

            // Escape is held for one frame and then released.
            StandIn.Key(KeyCode.Escape, true); StandIn.Frame(); StandIn.Key(KeyCode.Escape, false);
            Assert.False(TestsManager.Instance.IsTestsStarted);
            Assert.False(Loaded("LogScene"));
            // With the first Mothers diary entry collected, the first missing Mothers fact in the
            // report becomes Diary_Mothers_1_2.
            Resources.Load<Collection>("Collections/MothersFacts").SetItemCollected("Diary_Mothers_1_1", true);
            GameHost.LoadScene("Debug2", () =>
            {
                results = Clickable("Results", 2);
                // OnlyShowResults makes this button report results instead of starting a run.
                results.AddComponent<boStartTestBtn>().OnlyShowResults = true;
                return new[] { Cam(), results };
            });
            Tap(results);
            StandIn.Frame(2);
            // Each test gets a line ending in success or fail, and a failing one is followed by
            // one line per item not collected. The three checks pin the start of the log, the
            // Facts section and the end.
            Assert.StartsWith("Test: Autoplay is success.\nTest: Achievements is fail!\nAchievement HO_FinishTime is not collected!\n", log.text);
            Assert.Contains("Test: Facts is fail!\nMothers fact Diary_Mothers_1_2 is not collected!\n", log.text);
            Assert.EndsWith("Admissions fact Diary_Admissions_1_11 is not collected!\nTest: Figurines is success.\n", log.text);
        }

        /// <summary>
        /// The prompt waits until the game is bought, then a chapter's RateApp loads the RateApp
        /// scene after its delay. The RateApp pref is expected to be 2 when the first prompt shows,
        /// 3 at the next and 1 after Now. A later chapter's RateApp then removes itself without
        /// prompting.
        /// </summary>
        [Fact]
        public void TheRatePromptComesOnceTheGameIsBoughtAndFollowsLaterNowAndTheSceneSteps()
        {
            GameHost.Boot();
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GameObject now = null, later = null;
            GameHost.AddScene("RateApp", () =>
            {
                RateApp panel = Go("RatePanel").AddComponent<RateApp>();
                now = Clickable("Now", -2);
                now.AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "OnNowClick"));
                later = Clickable("Later", 2);
                later.AddComponent<UIButton>().onClick.Add(new EventDelegate(panel, "OnLateClick"));
                return new[] { Cam(), panel.gameObject, now, later };
            });
            GameHost.AddScene("IapPurchase", () => new[] { Go("note") });
            // Each chapter gets its own RateApp with its scene id and a one-second delay, built
            // fresh for each load.
            System.Func<int, System.Func<IEnumerable<GameObject>>> chapter = id => () => new[] { Placed<RateApp>("Rate" + id, r => { r.sceneId = id; r.mDelay = 1f; }).gameObject };
            GameHost.LoadScene("Chapter0", chapter(0));
            StandIn.Run(2f);
            Assert.False(Loaded("RateApp"));   // not while the game is locked

            Purchase();
            Assert.True(Loaded("IapPurchase"));
            PRIRATIX.SceneManager.Instance.UnloadScene("IapPurchase");
            // Half a second after the purchase note is closed there is no prompt, and a second
            // later there is, so the one-second delay runs out between those two points.
            StandIn.Run(0.5f);
            Assert.False(Loaded("RateApp"));
            StandIn.Run(1f);
            Assert.True(Loaded("RateApp"));
            Assert.Equal(2, PlayerPrefs.GetInt("RateApp"));   // closing counts as later
            Tap(later);
            // Later leaves the count where showing the prompt put it.
            Assert.Equal(2, PlayerPrefs.GetInt("RateApp"));
            PRIRATIX.SceneManager.Instance.UnloadScene("RateApp");
            StandIn.Frame(2);

            GameHost.LoadScene("Chapter1", chapter(1));
            StandIn.Run(1.5f);
            Assert.True(Loaded("RateApp"));
            // The next chapter prompts again and the count rises to 3.
            Assert.Equal(3, PlayerPrefs.GetInt("RateApp"));
            Tap(now);
            // Now opens exactly one URL, kept to compare with what the sneak peek opens.
            string page = Assert.Single(Application.StandInOpenedUrls);
            Go("SneakPeek").AddComponent<SneakPeekButton>().OnClick();
            Assert.Equal(new[] { page, page }, Application.StandInOpenedUrls);   // the store page the sneak peek opens
            // After Now the count drops to 1, and the next chapter is expected not to prompt.
            Assert.Equal(1, PlayerPrefs.GetInt("RateApp"));
            PRIRATIX.SceneManager.Instance.UnloadScene("RateApp");

            GameHost.LoadScene("Chapter2", chapter(2));
            StandIn.Run(1.5f);
            Assert.False(Loaded("RateApp"));
            // Rate2's object is destroyed rather than left waiting.
            Assert.Null(GameObject.Find("Rate2"));
        }

        /// <summary>
        /// Before any reachability is set, a tap opens nothing and the purchase scene's
        /// notification shows the network error key. Once a carrier network is reachable, one tap
        /// opens one URL.
        /// </summary>
        [Fact]
        public void TheSneakPeekOpensTheStoreOnlineAndShowsTheNetworkErrorOffline()
        {
            GameHost.Boot();
            // The notification is given a label so the error text can be read back.
            GameHost.AddScene("IapPurchase", () => { var n = Go("note"); n.AddComponent<IapNotification>().mLabel = Go("Text").AddComponent<UILabel>(); return new[] { n }; });
            GameObject peek = null;
            GameHost.LoadScene("MainMenu", () => { peek = Clickable("SneakPeek", 0); peek.AddComponent<SneakPeekButton>(); return new[] { Cam(), peek }; });

            Tap(peek);
            StandIn.Frame(2);
            Assert.Empty(Application.StandInOpenedUrls);
            Assert.Equal("Panels/ID_SYSTEMERROR_NET", Object.FindObjectOfType<IapNotification>().mLabel.text);

            Application.StandInReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            Tap(peek);
            Assert.Single(Application.StandInOpenedUrls);
        }

        /// <summary>
        /// IapActiveSelect shows NoActiveState while the game is locked and switches to ActiveState
        /// after Purchase, without reloading the scene.
        /// </summary>
        [Fact]
        public void TheFullGameButtonsShowTheLockedStateUntilThePurchase()
        {
            GameHost.Boot();
            GameObject active = Go("Unlocked"), locked = Go("Locked");
            GameHost.LoadScene("MainMenu", () => new[] { Placed<IapActiveSelect>("select", s => { s.ActiveState = active; s.NoActiveState = locked; }).gameObject, active, locked });
            StandIn.Frame(2);
            Assert.True(locked.activeSelf);
            Assert.False(active.activeSelf);

            Purchase();
            Assert.True(active.activeSelf);
            Assert.False(locked.activeSelf);
        }

        /// <summary>
        /// The Steam and Amazon managers and the Amazon login button are destroyed in this build,
        /// leaving sign-in shown and sign-out hidden. The helper that builds the achievement table
        /// still works.
        /// </summary>
        [Fact]
        public void SteamAndAmazonAreAbsentFromThisBuildAndTheirButtonsShowSignInOnce()
        {
            GameHost.Boot();
            GameObject signIn = Go("SignIn"), signOut = Go("SignOut");
            AmazonButtonLogin login = null;
            GameHost.LoadScene("Options", () => new[] { (login = Placed<AmazonButtonLogin>("Amazon", b => { b.mLabelLogin = signIn.AddComponent<UILabel>(); b.mLabelLogout = signOut.AddComponent<UILabel>(); })).gameObject, signIn, signOut });
            // References are taken before the frames, so the null checks afterwards see the
            // destruction.
            GameObject steam = SteamManager.Instance.gameObject, amazon = AmazonManager.Instance.gameObject;
            StandIn.Frame(3);
            // Unity's overloaded == reports a destroyed object as null, which a plain reference
            // check would miss.
            Assert.True(steam == null);
            Assert.True(amazon == null);
            Assert.True(login == null);
            Assert.True(signIn.activeSelf);
            Assert.False(signOut.activeSelf);

            // The table the achievements are reported from keeps group members and leaves the local-only ones out.
            var achs = new List<CollectionItem>();
            foreach (string n in new[] { "FinishMainGame", "HO_CollectSpeed_1", "Group", "InGroup" })
            {
                var a = ScriptableObject.CreateInstance<PRIRATIX.Achievement>();
                a.Name = n;
                achs.Add(a);
            }
            // InGroup is removed from the top-level list and reachable only as a member of Group,
            // so its presence shows members are added while the group itself is not.
            achs[2].IsGroup = true;
            achs[2].ItemsInGroup.Add(achs[3]);
            achs.RemoveAt(3);
            var table = new Dictionary<string, SteamManager.Achievement>();
            AchievementsSteam.AddAchievementsToSteam(achs, table);
            Assert.Equal(new[] { "FinishMainGame", "InGroup" }, table.Keys.OrderBy(k => k));
            // Each entry links back to the very achievement object it was built from.
            Assert.Same(achs[0], table["FinishMainGame"].GetLinkedAchiev());
        }

        /// <summary>
        /// DisableIfNoDebug destroys its object. The checkbox turns on the overlay and the
        /// DebugInfo flag, but the DebugInfo object itself is active only while the Debug cheat is
        /// on.
        /// </summary>
        [Fact]
        public void DebugOnlyObjectsAreRemovedAndTheDebugInfoShowsOnlyWithTheDebugCheat()
        {
            GameHost.Boot();
            GameObject debugOnly = null, box = null;
            GameHost.LoadScene("Options", () =>
            {
                debugOnly = Go("DebugOnly");
                debugOnly.AddComponent<DisableIfNoDebug>();
                box = Clickable("InfoBox", 0);
                box.AddComponent<UIToggle>();
                // Inactive while CheckboxDebugInfo is added, so IsDebugInfo is set before it
                // wakes, as Placed does.
                box.SetActive(false);
                box.AddComponent<CheckboxDebugInfo>().IsDebugInfo = true;
                box.SetActive(true);
                return new[] { Cam(), debugOnly, box };
            });
            GameObject info = DebugInfo.Instance.gameObject;
            StandIn.Frame(2);
            Assert.True(debugOnly == null);
            Assert.False(info.activeSelf);
            // Passing true includes inactive children, needed because info itself is inactive
            // here.
            GameObject overlay = info.GetComponentInChildren<DebugInfoObject>(true).gameObject;

            Tap(box);
            Assert.True(DebugInfo.IsDebugInfoOn);
            Assert.True(overlay.activeSelf);
            Assert.False(info.activeSelf);
            CheatsManager.Instance.SetCheatOn("Debug", true);
            Assert.True(info.activeSelf);
            CheatsManager.Instance.SetCheatOn("Debug", false);
            Assert.False(info.activeSelf);
        }

        /// <summary>
        /// RunPerformanceTest loads PerformanceTest when it starts and unloads it when its object
        /// is destroyed. StartLocationClick, given an object named after a level, loads that level
        /// on a named profile whose old local vars are gone.
        /// </summary>
        [Fact]
        public void TheDebugPanelStartsALocationOnAFreshNamedProfileAndThePerformanceTestComesAndGoesWithItsObject()
        {
            GameHost.Boot();
            GameHost.AddScene("Gate_Start", () => Level(Go("gate")));
            GameHost.AddScene("PerformanceTest", () => new[] { Go("bench") });
            Profile.SaveLocalVar("Visited", true, "Gate");
            GameObject perf = null;
            GameHost.LoadScene("Debug", () => new[] { (perf = Go("Perf")).AddComponent<BO2.RunPerformanceTest>().gameObject });
            StandIn.Frame(2);
            Assert.True(Loaded("PerformanceTest"));
            Object.Destroy(perf);
            StandIn.Frame(3);
            Assert.False(Loaded("PerformanceTest"));

            // The level is expected to be chosen by the name of the object passed in.
            new GameObject("panel").AddComponent<DebugPanel>().StartLocationClick(Go("Gate_Start"));
            // Three seconds covers the profile setup and the level load.
            StandIn.Run(3f);
            Assert.Equal("Gate_Start", GameManager.Instance.GetCurrentLevelName());
            Assert.True(Profile.LoadGlobalVar<bool>("ProfileNamed"));
            Assert.False(Profile.IsLocalVarExist("Visited", "Gate"));
        }

        /// <summary>
        /// Each event is taken from Analytics.StandInEvents by name, and Single requires exactly
        /// one of each.
        /// </summary>
        [Fact]
        public void AnalyticsReportHintsSkippedCutscenesAndANewProfileAfterTheFinishedGame()
        {
            GameHost.Boot();
            advAction pick = Action("PickStick", "Gate_Start");
            advActionsManager.GetInstance().Actions["Gate_Start"] = new List<advAction> { pick };
            Assert.NotNull(advMap.Instance);
            GameHost.AddScene("Gate_Start", () => Level(ActionMB("PickStick", pick, null, false).gameObject));
            PRIRATIX.SceneManager.Instance.LoadLevel("Gate_Start");
            StandIn.Frame(3);
            advMap.Instance.Hint();
            var hint = Analytics.StandInEvents.Single(e => e.name == "HintUse");
            // The key carries a trailing space, and the lookup must match it exactly.
            Assert.Equal("PickStick", hint.values["Target name "]);

            // Fixed at 60 seconds, so the skip comes long before the cutscene would end.
            GameHost.AddScene("Cut", () => new[] { Placed<advCutscene>("cut", c => { c.FixedDuration = true; c.Duration = 60f; }).gameObject });
            GameManager.Instance.StartCutscene("Cut", false);
            StandIn.Frame(3);
            Object.FindObjectOfType<advCutscene>().CutsceneSkip();
            Assert.Equal("Cut", Analytics.StandInEvents.Single(e => e.name == "CutSceneSkip").values["CutScene Name"]);

            // Anna's profile completes the game by executing FinishBonusChapter. Creating Boris
            // afterwards is expected to raise the event naming the new profile.
            Profile.CreateProfile("Anna");
            advAction bonus = Action("FinishBonusChapter", "Admissions_Left_Corridor");
            advActionsManager.GetInstance().Actions["Admissions_Left_Corridor"] = new List<advAction> { bonus };
            bonus.SetExecuted(true);
            Profile.CreateProfile("Boris");
            Assert.Equal("Boris", Analytics.StandInEvents.Single(e => e.name == "Create profile with Game completed").values["New profile name"]);
        }

        /// <summary>
        /// Typed with two frames per key edge, g x z z starts over at x, and the following g z z
        /// turns debug on once. The name arrives in lower case.
        /// </summary>
        [Fact]
        public void ACheatTypedAtAnEasyPaceSwitchesWhileTheManagerRunsAsInTheEditorAndAWrongKeyStartsItOver()
        {
            GameHost.Boot();
            var seen = new List<(string, bool)>();
            CheatsManager.OnCheat += (n, on) => seen.Add((n, on));
            GameObject manager = CheatsManager.Instance.gameObject;
            StandIn.Frame();
            manager.SetActive(true);   // as the editor keeps it
            foreach (char c in "gxzzgzz")
            {
                // Letter key codes are consecutive, so KeyCode.A plus the letter's offset from 'a'
                // gives its key; 'z' maps to KeyCode.Z.
                StandIn.Key(KeyCode.A + (c - 'a'), true); StandIn.Frame(2);
                StandIn.Key(KeyCode.A + (c - 'a'), false); StandIn.Frame(2);
            }
            Assert.Equal(new[] { ("debug", true) }, seen);
        }

        /// <summary>
        /// With the Auto and Sound cheats on, sixty seconds of autoplay execute PickStick and then
        /// Dig, and leave the mouse marked active.
        /// </summary>
        [Fact]
        public void WithTheSoundCheatAutoplayRecordsEachActionAndGoesOnToTheNext()
        {
            GameHost.Boot();
            advAction stick = Action("PickStick", "Gate_Start"), dig = Action("Dig", "Gate_Start", "NULL", false, stick);
            // Dig is listed first and built with stick as an argument, yet the expected order runs
            // it second.
            advActionsManager.GetInstance().Actions["Gate_Start"] = new List<advAction> { dig, stick };
            Assert.NotNull(advMap.Instance);
            var order = new List<string>();
            advActionsManager.OnActionExecute += a => order.Add(a.Name);
            HudTests.LoadLevel("Gate_Start", () => Level(ActionMB("Dig", dig, null, false).gameObject, ActionMB("PickStick", stick, null, false).gameObject));
            CheatsManager.Instance.SetCheatOn("Auto", true);
            CheatsManager.Instance.SetCheatOn("Sound", true);
            StandIn.Run(60f);
            Assert.Equal(new[] { "PickStick", "Dig" }, order);
            Assert.True(gzInputManager.IsMouseActive);
        }
    }
}
