using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Analytics;
using PRIRATIX;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;
using ZENNOTO;

namespace Game.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// Used both as the achievements' notification scene and as the scene Setup registers;
        /// tests check whether it is loaded to tell whether a notification is on screen.
        /// </summary>
        const string Note = "AchievementNotification";
        // Play Games ids of GPManager's table.
        const string FinishId = "CgkIutb_upgMEAIQJA", HalfId = "CgkIutb_upgMEAIQHg", AllId = "CgkIutb_upgMEAIQKA";

        // The achievements asset (Resources "References") with a notification panel.
        static Achievements Setup()
        {
            Achievements achs = Achievements.GetInstance();
            achs.NotificationSceneName = Note;
            achs.NotificationEnabledSerialized = true;
            // Registering the scene lets the game load it by name; loading it builds one object
            // carrying an AchievementNotification.
            GameHost.AddScene(Note, () => new[] { new GameObject("note").AddComponent<AchievementNotification>().gameObject });
            return achs;
        }

        /// <summary>
        /// With no names it builds Owl and Cat, so collecting two items completes the whole set;
        /// tests that need more pass their own names.
        /// </summary>
        static Collection Figurines(params string[] names)
        {
            var c = ScriptableObject.CreateInstance<Collection>();
            c.Name = "Figurines";
            foreach (string n in names.Length > 0 ? names : new[] { "Owl", "Cat" })
            {
                var item = ScriptableObject.CreateInstance<CollectionItem>();
                item.Name = n; item.Collection = c;
                // Items are added through the list GetAllItems returns, so that list must be the
                // collection's own for them to count.
                c.GetAllItems().Add(item);
            }
            return c;
        }

        static void Collect(Collection c, string item)
        {
            // Collecting runs the same action a scene would, with null as its argument, so the
            // progress, notifications and saving the tests check come from the game's own path.
            var action = ScriptableObject.CreateInstance<advActionCollectItem>();
            action.collection = c; action.item = c.GetItem(item);
            action.Run(null);
        }

        // Ends the program as the player does, boots again on the same data folder.
        static void Restart()
        {
            // Quit runs first so whatever the game does at the end of a session happens before the
            // reboot; the data path is read before Boot and written back after it, so the second
            // boot reads the files the first one wrote.
            Application.Quit();
            string data = Application.persistentDataPath;
            GameHost.Boot();
            Application.persistentDataPath = data;
            GameHost.LoadScene("Empty", () => new[] { new GameObject("empty") });
        }

        /// <summary>
        /// Holds the last camera UICam made; Click projects through it, so it must belong to the
        /// scene being clicked.
        /// </summary>
        static Camera cam;
        static GameObject Button<T>(string name, float x) where T : Component
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, 0, 0);
            // The box collider is what the mouse ray hits; without it a click at the object's
            // screen point reaches nothing.
            go.AddComponent<BoxCollider>(); go.AddComponent<T>();
            return go;
        }

        static GameObject UICam()
        {
            var go = new GameObject("UI Camera");
            // At z = -10 the camera sees objects at z = 0 from 10 units away, inside its 0.3 to
            // 1000 clip range, and with the default orthographic size 5 the view is 10 units high,
            // so buttons at x = -2, 0 or 2 stay on screen on any screen at least as wide as tall.
            go.transform.position = new Vector3(0, 0, -10);
            cam = go.AddComponent<Camera>(); go.AddComponent<UICamera>();
            return go;
        }

        static void Click(GameObject go)
        {
            // The object's centre becomes a pixel position; z is dropped because the click takes a
            // 2D point.
            Vector3 s = cam.WorldToScreenPoint(go.transform.position);
            StandIn.Click(new Vector2(s.x, s.y));
            // Two frames give the click and what it starts time to take effect before the test
            // asserts.
            StandIn.Frame(2);
        }

        [Fact]
        public void FigurinesRaiseAchievementProgressUntilItCompletesWithANotificationAndItIsSaved()
        {
            GameHost.Boot();
            Achievements achs = Setup();
            var checker = boAchievementsChecker.Instance;
            Collection figurines = Figurines();
            // One frame lets the checker and the achievements start before the first item is
            // collected.
            StandIn.Frame();

            Collect(figurines, "Owl");
            var half = (Achievement)achs.GetItem("HalfTheCollectibles");
            Assert.Equal(1, half.ProgressValue);
            Assert.False(half.Collected);
            // A single figurine already completes OneCollectible, while HalfTheCollectibles only
            // records progress 1.
            Assert.True(achs.IsItemCollected("OneCollectible"));
            // Two frames let the notification scene load after the award.
            StandIn.Frame(2);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded(Note));

            Collect(figurines, "Cat");
            Assert.True(half.Collected);
            // By now OneCollectible and HalfTheCollectibles are both collected, and
            // AllAchievements shows 2.
            Assert.Equal(2, ((Achievement)achs.GetItem("AllAchievements")).ProgressValue);
            StandIn.Run(3.5f);   // the first notification stands 3 s, then the queued one shows
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded(Note));
            StandIn.Run(3.5f);
            // After 7 seconds both notifications have had their time and the scene is gone.
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded(Note));

            Restart();
            // Setup runs again on the new boot; the progress asserted next must come back from the
            // saved data.
            achs = Setup();
            Assert.Equal(2, ((Achievement)achs.GetItem("HalfTheCollectibles")).ProgressValue);
            Assert.True(achs.IsItemCollected("HalfTheCollectibles"));
        }

        [Fact]
        public void ACollectedItemIsSavedAsCollectedAndNew()
        {
            GameHost.Boot();
            GameHost.LoadScene("Empty", () => new[] { new GameObject("empty") });
            Collect(Figurines(), "Cat");

            Restart();
            Collection figurines = Figurines();
            // This collection is a new instance, so its collected and new state can only come from
            // what was saved by name.
            Assert.True(figurines.IsItemCollected("Cat"));
            Assert.False(figurines.IsItemCollected("Owl"));
            Assert.Equal("Cat", figurines.GetNewItemInCollection().Name);
        }

        [Fact]
        public void ASignedInUserGetsAchievementProgressReported()
        {
            GameHost.Boot();
            // Sign-in needs the network reported as reachable and the sign-in set to succeed; only
            // the three listed ids exist on the service.
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.StandInSignInSucceeds = true;
            foreach (string id in new[] { FinishId, HalfId, AllId })
                Social.StandInAchievements.Add(new StandInAchievement { id = id });
            Achievements achs = Setup();
            var gp = GPManager.Instance;
            StandIn.Frame(2);
            Assert.True(Social.localUser.authenticated);
            // A successful sign-in leaves this preference at 0, unlike the failed one in the next
            // test.
            Assert.Equal(0, PlayerPrefs.GetInt("GPManager"));

            achs.AddItemProgressValue("HalfTheCollectibles", 1);
            achs.SetItemCollected("FinishMainGame", true);
            // Five frames give the game time to send what changed to the service.
            StandIn.Frame(5);

            Assert.Equal(1, Social.StandInFind(HalfId).currentSteps);
            Assert.True(Social.StandInFind(FinishId).completed);
            // AllAchievements counts one step here, for FinishMainGame, the one achievement
            // completed.
            Assert.Equal(1, Social.StandInFind(AllId).currentSteps);
        }

        [Fact]
        public void WithoutSignInNothingIsReportedAndTheAchievementsButtonOpensTheGamesPanel()
        {
            GameHost.Boot();
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            // StandInSignInSucceeds is not set here, so the sign-in fails.
            Social.StandInAchievements.Add(new StandInAchievement { id = FinishId });
            Achievements achs = Setup();
            var gp = GPManager.Instance;
            GameObject list = Button<AchievementsClick>("Achievements", 0);
            list.GetComponent<AchievementsClick>().SceneName = "AchievementsList";
            GameHost.AddScene("AchievementsList", () => new[] { new GameObject("list") });
            // The button sits at x = 0 in front of the UI camera, so Click can hit it.
            GameHost.LoadScene("MainMenu", () => new[] { UICam(), list });
            StandIn.Frame(2);
            Assert.False(Social.localUser.authenticated);
            Assert.Equal(1, PlayerPrefs.GetInt("GPManager"));   // a failed sign-in is not asked again

            achs.SetItemCollected("FinishMainGame", true);
            StandIn.Frame(5);
            // Without sign-in the collected achievement never reaches the service.
            Assert.False(Social.StandInFind(FinishId).completed);

            Click(list);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("AchievementsList"));
            // Signed out, the button opens the game's own list scene and the service's list is not
            // shown.
            Assert.Equal(0, Social.StandInAchievementsUIShown);
        }

        [Fact]
        public void AfterAFailedSignInTheLoginButtonSignsInAndReportsWhatWasEarnedMeanwhile()
        {
            GameHost.Boot();
            PlayerPrefs.SetInt("GPManager", 1);   // the last launch's sign-in failed: this one does not ask
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Social.StandInSignInSucceeds = true;
            foreach (string id in new[] { FinishId, HalfId })
                Social.StandInAchievements.Add(new StandInAchievement { id = id });
            Achievements achs = Setup();
            // This progress is made before any sign-in; it must still reach the service once the
            // player signs in.
            achs.AddItemProgressValue("HalfTheCollectibles", 1);
            var gp = GPManager.Instance;
            GameObject login = null, list = null;
            GameHost.LoadScene("Options", () =>
            {
                // The login and list buttons sit at x = -2 and x = 2 so each click hits only one
                // of them.
                login = Button<GPButtonLogin>("Login", -2);
                var b = login.GetComponent<GPButtonLogin>();
                b.mLabelLogin = new GameObject("SignIn").AddComponent<UILabel>();
                b.mLabelLogout = new GameObject("SignOut").AddComponent<UILabel>();
                list = Button<AchievementsClick>("Achievements", 2);
                list.GetComponent<AchievementsClick>().SceneName = "AchievementsList";
                return new[] { UICam(), login, list };
            });
            StandIn.Frame(2);
            Assert.False(Social.localUser.authenticated);
            achs.SetItemCollected("FinishMainGame", true, true);   // earned while signed out
            System.IO.TextWriter console = System.Console.Out, log = new System.IO.StringWriter();
            System.Console.SetOut(log);   // the game's log, which names each achievement it sends

            Click(login);
            StandIn.Frame(3);
            // The console is restored before any assertion, so a failing one cannot leave output
            // redirected.
            System.Console.SetOut(console);
            // Exactly one match shows the earned achievement is sent once, not again on each later
            // frame.
            Assert.Single(Regex.Matches(log.ToString(), "steam FinishMainGame real"));   // sent once
            Assert.True(Social.localUser.authenticated);
            Assert.Equal(0, PlayerPrefs.GetInt("GPManager"));
            // The sign-out label being active shows the button switched to its signed-in state.
            Assert.True(login.GetComponent<GPButtonLogin>().mLabelLogout.gameObject.activeSelf);
            Assert.True(Social.StandInFind(FinishId).completed);
            Assert.Equal(1, Social.StandInFind(HalfId).currentSteps);

            // With a signed-in user the same button shows the service's list instead of loading
            // the scene.
            Click(list);   // signed in, the achievements button opens the service's list
            Assert.Equal(1, Social.StandInAchievementsUIShown);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("AchievementsList"));
        }

        [Fact]
        public void EnteringTheMainMenuGrantsAllAchievementsOnlyWhenEveryOtherOneAndEveryGroupMemberIsCollected()
        {
            GameHost.Boot();
            Achievements achs = Setup();
            // The two members are moved out of the top-level list into the group, and the group is
            // put first, so the check has to look inside groups.
            var group = ScriptableObject.CreateInstance<Achievement>();
            group.Name = "Collectibles"; group.IsGroup = true;
            foreach (string n in new[] { "OneCollectible", "HalfTheCollectibles" })
            {
                var member = achs.GetItem(n);
                achs.GetAllItems().Remove(member);
                group.ItemsInGroup.Add(member);
            }
            achs.GetAllItems().Insert(0, group);
            var checker = boAchievementsChecker.Instance;
            foreach (CollectionItem i in achs.GetAllItems().Concat(group.ItemsInGroup))   // as a saved profile holds them
                i.Collected = i != group && i.Name != "AllAchievements" && i.Name != "HalfTheCollectibles";
            GameHost.LoadScene("MainMenu", () => new[] { new GameObject("menu") });
            StandIn.Frame(2);
            Assert.False(achs.IsItemCollected("AllAchievements"));

            // Once the last group member is collected, leaving and entering the menu again grants
            // AllAchievements.
            achs.SetItemCollected("HalfTheCollectibles", true, true);
            PRIRATIX.SceneManager.Instance.UnloadScene("MainMenu");
            StandIn.Frame(2);
            GameHost.LoadScene("MainMenu", () => new[] { new GameObject("menu") });
            StandIn.Frame(2);
            Assert.True(achs.IsItemCollected("AllAchievements"));
        }

        [Fact]
        public void AnalyticsRecordsADifficultyChangedInTheOptionsAndTheSessionTimeAtQuit()
        {
            GameHost.Boot();
            GameHost.LoadScene("Options", () => new[] { new GameObject("Difficulty").AddComponent<DifficultySelector>().gameObject });
            // Switching to Expert from the start value, Hard, is what records the event asserted
            // below.
            Object.FindObjectOfType<DifficultySelector>().SelectExpert();
            PRIRATIX.SceneManager.Instance.UnloadScene("Options");
            // The event is looked for only after the options scene is unloaded and three frames
            // have run.
            StandIn.Frame(3);

            var e = Analytics.StandInEvents.Single(x => x.name == "Difficulty Set");
            Assert.Equal("Expert", e.values["New Difficulty"]);
            Assert.Equal("Hard", e.values["Old Difficulty"]);
            // Quitting records the length of the session.
            Application.Quit();
            Assert.Contains(Analytics.StandInEvents, x => x.name == "GameSession Time");
        }

        [Fact]
        public void TheAchievementsListLeavesHiddenOnesOutShowsProgressAndDimsTheUncollected()
        {
            GameHost.Boot();
            Achievements achs = Setup();
            var secret = ScriptableObject.CreateInstance<Achievement>();
            secret.Name = "Secret"; secret.IsHidden = true;
            // The hidden achievement is put first; the first place still shows HO_FinishTime, so
            // hidden ones are left out.
            achs.GetAllItems().Insert(0, secret);
            achs.GetItem("HO_FinishTime").CaptionID = "Achievements/ID_HO_FinishTime";
            // One step of progress gives the bar value 0.5 asserted below, half of the way.
            achs.AddItemProgressValue("HO_FinishTime_Several", 1);
            AchievementPlace[] places = null;
            GameHost.LoadScene("Achievements", () =>
            {
                var panel = new GameObject("List");
                // The panel is built inactive and switched on at the end, so its components wake
                // only once every place and its fields are set.
                panel.SetActive(false);
                panel.AddComponent<AchievementsVisual>().collection = achs;
                places = new AchievementPlace[2];
                for (int i = 0; i < 2; i++)
                {
                    var go = new GameObject("Place" + i);
                    go.transform.parent = panel.transform;
                    go.AddComponent<UIButton>(); go.AddComponent<UISprite>();
                    places[i] = go.AddComponent<AchievementPlace>();
                    places[i].DontInstantiateFromPrefab = true;
                    places[i].ItemProgress = new GameObject("Progress").AddComponent<UIProgressBar>().gameObject;
                    places[i].ItemCaption = new GameObject("Caption").AddComponent<UILabel>().gameObject;
                    places[i].ItemCaption.AddComponent<I2.Loc.Localize>();
                }
                panel.SetActive(true);
                return new[] { panel };
            });
            StandIn.Frame(2);

            Assert.Equal("HO_FinishTime", places[0].CurrentCollectionItem.Name);
            Assert.Equal("Achievements/ID_HO_FinishTime", places[0].ItemCaption.GetComponent<UILabel>().text);
            Assert.False(places[0].GetComponent<UIButton>().isEnabled);
            Assert.Equal(0.5f, places[0].GetComponent<UISprite>().color.a);
            // A collected-type achievement without steps shows no progress bar.
            Assert.False(places[0].ItemProgress.activeSelf);
            Assert.Equal("HO_FinishTime_Several", places[1].CurrentCollectionItem.Name);
            Assert.True(places[1].ItemProgress.activeSelf);
            Assert.Equal(0.5f, places[1].ItemProgress.GetComponent<UIProgressBar>().value);
        }

        [Fact]
        public void UncheckingTheFigurineNotificationBoxStopsLaterFigurineNotifications()
        {
            GameHost.Boot();
            Collection figurines = Figurines("Owl", "Cat", "Bird");
            figurines.NotificationSceneName = "FigurineNotification";
            figurines.NotificationEnabledSerialized = true;
            UIToggle box = null;
            GameObject first = null;
            GameHost.AddScene("FigurineNotification", () =>
            {
                box = Button<UIToggle>("Checkbox", 0).GetComponent<UIToggle>();
                // The box starts checked, so notifications stay on until the player clicks it.
                box.startsActive = true;
                first = new GameObject("TextFirstLaunch");
                var note = new GameObject("Notification").AddComponent<boFigurineNotification>();
                note.CheckboxNotification = box; note.collection = figurines; note.TextFirstLaunch = first;
                return new[] { UICam(), box.gameObject, first, note.gameObject };
            });
            GameHost.LoadScene("Empty", () => new[] { new GameObject("empty") });

            Collect(figurines, "Owl");
            StandIn.Frame(2);
            Assert.True(first.activeSelf);
            // The first notification shows the first-launch text and hides the checkbox.
            Assert.False(box.gameObject.activeSelf);
            // Each notification scene is unloaded before the next item, as a player closing it
            // would.
            PRIRATIX.SceneManager.Instance.UnloadScene("FigurineNotification");
            StandIn.Frame(2);

            Collect(figurines, "Cat");
            StandIn.Frame(2);
            Assert.False(first.activeSelf);
            // On the second notification the checkbox is clickable and the click unchecks it.
            Click(box.gameObject);
            PRIRATIX.SceneManager.Instance.UnloadScene("FigurineNotification");
            StandIn.Frame(2);

            Collect(figurines, "Bird");
            StandIn.Frame(2);
            Assert.True(figurines.IsItemCollected("Bird"));
            // The item is still collected, but with the box unchecked no notification scene loads.
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("FigurineNotification"));
        }

        [Fact]
        public void FindingTheLastMothersFactsGrantsTheFactAndTheActsFactsAwards()
        {
            GameHost.Boot();
            var checker = boAchievementsChecker.Instance;
            Collection facts = Resources.Load<Collection>("Collections/MothersFacts");   // the asset a scene's fact refers to
            // Collects four facts, 17 to 20, the last ones of the set, which must grant both
            // awards.
            for (int i = 17; i <= 20; i++) Collect(facts, "Diary_Mothers_1_" + i);

            Assert.True(Achievements.GetInstance().IsItemCollected("Fact"));
            Assert.True(Achievements.GetInstance().IsItemCollected("AllFactsAct"));
        }

        [Fact]
        public void TheFirstActsCutsceneAwardIsGivenWhenTheActEnds()
        {
            GameHost.Boot();
            var checker = boAchievementsChecker.Instance;
            checker.CurrentAct = 1;
            Assert.False(Achievements.GetInstance().IsItemCollected("CutScene1"));
            checker.CurrentAct = 2;
            // The award is given when the act number moves from 1 to 2.
            Assert.True(Achievements.GetInstance().IsItemCollected("CutScene1"));
        }

        [Fact]
        public void TheMainGameFinishedWithoutHintsCountsOnceHoweverOftenTheMenuOpens()
        {
            GameHost.Boot();
            var checker = boAchievementsChecker.Instance;
            Adv.advAction finish = Level.Action("FinishMainGame"); finish.SceneName = "Mothers_Table";
            Level.Catalogue(Adv.advActionsManager.GetInstance(), "SerializedActions", new[] { finish });
            // The finish action is marked done before the menu opens, and the menu opens three
            // times.
            finish.SetExecuted(true);
            for (int i = 0; i < 3; i++)
            {
                GameHost.LoadScene("MainMenu", () => new[] { new GameObject("menu") });
                PRIRATIX.SceneManager.Instance.UnloadScene("MainMenu");
                StandIn.Frame(2);
            }
            // Progress stays at 1, so a repeated menu entry does not count the same finish again.
            Assert.Equal(1, ((Achievement)Achievements.GetInstance().GetItem("Act_WithoutHint_Several")).ProgressValue);
        }

        [Fact]
        public void TheWalkthroughOfTheStartLanguageShowsItsPages()
        {
            GameHost.Boot();
            lorvozaWalkthroughItemPlace slot = null;
            PageChange pages = null;
            GameHost.LoadScene("Walkthrough", () =>
            {
                var book = new GameObject("Walkthrough");
                // Built inactive like the achievements panel, so the walkthrough starts with its
                // slot and pages in place.
                book.SetActive(false);
                slot = new GameObject("Slot").AddComponent<lorvozaWalkthroughItemPlace>();
                slot.transform.parent = book.transform;
                slot.DescriptionPlace = new GameObject("Text").AddComponent<UILabel>().gameObject;
                pages = book.AddComponent<PageChange>();
                book.AddComponent<lorvozaWalkthrough>();
                book.SetActive(true);
                return new[] { book };
            });
            Assert.Equal(3, pages.NumPages);
            // The start language's walkthrough has three pages and the first slot shows the first
            // one.
            Assert.Equal("Page 1", slot.DescriptionPlace.GetComponent<UILabel>().text);
        }

        [Fact]
        public void HoveringAnActionZoneShowsItsCursorAndLeavingItTheDefaultOne()
        {
            GameHost.Boot();
            Adv.advActionMB spot = Level.Spot(Level.Action("Look"), 0f);
            Level.Load("Hall", spot);
            StandIn.MouseMove(Level.Screen(spot));
            StandIn.Frame();
            Assert.Equal("DefaultAction", PlayerCursor.Instance.Cursor.Name);
            // The screen corner lies away from the spot, so the cursor goes back to the default
            // one.
            StandIn.MouseMove(Vector2.zero);
            StandIn.Frame();
            Assert.Equal("Default", PlayerCursor.Instance.Cursor.Name);
        }

        [Fact]
        public void TheCameraEffectsObjectHoldsTheEffectsPrefab()
        {
            GameHost.Boot();
            var fx = CameraFXTop.Instance;
            StandIn.Frame();
            // Unity names an instantiated copy with "(Clone)", so the first child shows the prefab
            // was instantiated under the object.
            Assert.Equal("CameraFXTop(Clone)", fx.transform.GetChild(0).name);
        }
    }
}
