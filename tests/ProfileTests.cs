/*
 * Tests of profiles and the difficulty setting, plus the helpers that the options tests import
 * statically. Each test boots the game and builds a scene's widgets in a function handed to Panel
 * or GameHost.AddScene. It clicks them through the camera made by the last UICam, then checks the
 * profile list, the selected profile, profile or common variables, the difficulty, or which scenes
 * opened. Restart quits, destroys every root object and boots again on the same data path, so
 * assertions after it see only what was written out. Profile is called directly to seed data
 * before a click and to read the result after it.
 */
using System;
using System.Collections.Generic;
using PRIRATIX;
using UnityEngine;
using Xunit;
using ZENNOTO;
using GameDifficulty = PRIRATIX.GameManager.GameDifficulty;

namespace Game.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// With common false a value belongs to the selected profile; with true it is shared, and
        /// the reset test shows a shared value surviving a profile reset while a profile value is
        /// cleared.
        /// </summary>
        internal static T Global<T>(string name, bool common = false) => Profile.LoadGlobalVar<T>(name, common);
        internal static void SetGlobal<T>(string name, T value, bool common = false) => Profile.SaveGlobalVar(name, value, common);
        static string Selected => Profile.GetSelectedProfile();
        /// <summary>
        /// GetProfiles fills a list supplied by the caller; the tests expect the default profile
        /// player to come first.
        /// </summary>
        static List<string> Profiles() { var l = new List<string>(); Profile.GetProfiles(l); return l; }
        /// <summary>
        /// Looks only at the selected profile's variables, not the common ones.
        /// </summary>
        static bool Has(string name) => Profile.IsGlobalVarExist(name, false);
        /// <summary>
        /// CreateProfile alone leaves the selection unchanged, as the rename test shows, so Use
        /// selects the new profile explicitly.
        /// </summary>
        static void Use(string name) { Profile.CreateProfile(name); Profile.SelectProfile(name); }

        /// <summary>
        /// Camera of the most recent UICam. Click projects through it, so a UICam must be built
        /// before any click, and each panel rebuild replaces it.
        /// </summary>
        static Camera cam;
        internal static GameObject UICam()
        {
            var go = new GameObject("UI Camera");
            // Placed 10 units back on z and orthographic, so widgets at z 0 are in view and their
            // screen position depends only on x and y.
            go.transform.position = new Vector3(0, 0, -10);
            (cam = go.AddComponent<Camera>()).orthographic = true;
            go.AddComponent<UICamera>();
            return go;
        }

        internal static GameObject Widget(string name, float x, float y = 0, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, 0);
            if (parent != null) go.transform.parent = parent;
            // The collider is what a click at a screen point hits; with Unity's default unit size,
            // widgets two or more units apart never overlap.
            go.AddComponent<BoxCollider>();
            return go;
        }

        /// Clicks the widget's collider, dx world units right of its centre.
        internal static void Click(Component c, float dx = 0)
        {
            // dx is added along world x before projecting, so Click(slider, 0.25f) aims a quarter
            // unit right of the slider centre.
            Vector3 s = cam.WorldToScreenPoint(c.transform.position + new Vector3(dx, 0, 0));
            StandIn.Click(new Vector2(s.x, s.y));
        }

        static UIToggle Toggle(string name, float x) { var t = Widget(name, x).AddComponent<UIToggle>(); t.group = 1; return t; }

        static UILabel Label(string text) { var l = new GameObject("Name").AddComponent<UILabel>(); l.text = text; return l; }

        /// Loads a panel built by the function and runs the frames its Start coroutines need.
        internal static void Panel(string name, Func<IEnumerable<GameObject>> build)
        {
            GameHost.LoadScene(name, build);
            StandIn.Frame(4);
        }

        /// Ends the program as the player does (OnApplicationQuit, then every object disabled and destroyed),
        /// boots again on the same data folder and loads a scene so the singletons come back.
        internal static void Restart()
        {
            Application.Quit();
            // Only root objects are destroyed, because destroying a root also removes its
            // children.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t != null && t.parent == null) UnityEngine.Object.Destroy(t.gameObject);
            // Unity applies Destroy at the end of the frame, so one frame runs before booting
            // again.
            StandIn.Frame();
            // The data path is captured before Boot and written back after it, so the second run
            // reads the files the first run saved.
            string data = Application.persistentDataPath;
            GameHost.Boot();
            Application.persistentDataPath = data;
            GameHost.LoadScene("Empty", () => new[] { new GameObject("empty") });
            StandIn.Frame(2);
        }

        /// <summary>
        /// T decides the form's behaviour. The OK widget carrying the form is the click target for
        /// submitting, and the three difficulty toggles share group 1 so that only one can be
        /// chosen. Tests type a name by setting the label text directly.
        /// </summary>
        static boCreateProfile NameForm<T>(string scene) where T : boCreateProfile
        {
            boCreateProfile form = null;
            Panel(scene, () =>
            {
                var ok = Widget("OK", 0);
                form = ok.AddComponent<T>();
                form.ProfileNameObject = Label("").gameObject;
                form.CasualToggle = Toggle("Casual", -3);
                form.AdvancedToggle = Toggle("Advanced", -2);
                form.ExpertToggle = Toggle("Expert", -1);
                return new[] { UICam(), ok, form.ProfileNameObject, form.CasualToggle.gameObject,
                    form.AdvancedToggle.gameObject, form.ExpertToggle.gameObject };
            });
            return form;
        }

        static UILabel Name(boCreateProfile form) => form.ProfileNameObject.GetComponent<UILabel>();

        [Fact]
        public void NewProfileButtonCreatesSelectsAndNamesTheProfileWithTheChosenDifficulty()
        {
            GameHost.Boot();
            var form = NameForm<boNewProfile>("NewProfile");
            // The form fills in Player as the default name; the typed name is stored upper-cased
            // as ANNA, while the default profile keeps the lower-case player.
            Assert.Equal("Player", Name(form).text);
            Name(form).text = "Anna";
            Click(form.CasualToggle);

            Click(form);

            Assert.Equal("ANNA", Selected);
            Assert.Equal(new[] { "player", "ANNA" }, Profiles());
            Assert.True(Global<bool>("ProfileNamed"));
            // The Casual toggle chosen before submitting becomes the game difficulty.
            Assert.Equal(GameDifficulty.Casual, GameManager.Instance.GetDifficulty());
        }

        [Fact]
        public void NewProfileButtonSendsAnEmptyOrTakenNameToItsPanelsAndCreatesNothing()
        {
            GameHost.Boot();
            var opened = new List<string>();
            // Every loaded scene name is recorded; the filter below drops the Empty and NewProfile
            // loads, leaving only the panels opened by the button.
            PRIRATIX.SceneManager.OnSceneLoad += scene => opened.Add(scene.name);
            GameHost.AddScene("PromptEnterName", () => new GameObject[0]);
            GameHost.AddScene("ProfileExist", () => new GameObject[0]);
            Profile.CreateProfile("PLAYER");
            var form = NameForm<boNewProfile>("NewProfile");
            // Because PLAYER already exists, the suggested name becomes Player1.
            Assert.Equal("Player1", Name(form).text);

            Name(form).text = "";
            Click(form);
            // The empty name opened PromptEnterName; player is already taken, so this click opens
            // ProfileExist, and the two frames let both loads finish.
            Name(form).text = "player";
            Click(form);
            StandIn.Frame(2);

            Assert.Equal(new[] { "PromptEnterName", "ProfileExist" }, opened.FindAll(n => n != "Empty" && n != "NewProfile"));
            // Neither click created a profile or changed the selection.
            Assert.Equal(new[] { "player", "PLAYER" }, Profiles());
            Assert.Equal("player", Selected);
        }

        [Fact]
        public void RenameButtonRenamesTheSelectedProfileInPlaceAndSavesTheNewDifficulty()
        {
            GameHost.Boot();
            // CreateProfile does not select ANNA, so the difficulty, Coins and the save all go to
            // the default profile player, and player is the profile renamed below.
            Profile.CreateProfile("ANNA");
            GameManager.Instance.SetDifficulty(GameDifficulty.Expert);
            SetGlobal("Coins", 5);
            Profile.Save();
            var form = NameForm<boRenameProfile>("RenameProfile");
            // The form opens showing the stored difficulty, Expert.
            Assert.True(form.ExpertToggle.value);
            Name(form).text = "Bob";
            Click(form.AdvancedToggle);

            Click(form);

            // BOB takes player's place at index 0 and keeps its Coins, and the Profiles folder
            // holds only one .prf file afterwards.
            Assert.Equal(new[] { "BOB", "ANNA" }, Profiles());
            Assert.Equal("BOB", Selected);
            Assert.Equal(5, Global<int>("Coins"));
            Assert.Single(System.IO.Directory.GetFiles(gzApplication.GetAppSaveDataPath() + "/Profiles", "*.prf"));
            Assert.True(Global<bool>("ProfileNamed"));
            // The Advanced toggle maps to GameDifficulty.Hard.
            Assert.Equal(GameDifficulty.Hard, GameManager.Instance.GetDifficulty());
        }

        [Fact]
        public void StartButtonAsksAnUnnamedProfileForANameThenStartsANewGameWithTheIntro()
        {
            GameHost.Boot();
            var opened = new List<string>();
            PRIRATIX.SceneManager.OnSceneLoad += scene => opened.Add(scene.name);
            GameHost.AddScene("RenameProfile", () => new GameObject[0]);
            GameHost.AddScene("Main_Intro_Full_Part1", () => new[] { new GameObject("intro") });
            boStartBtn start = null;
            Panel("MainMenu", () => new[] { UICam(), (start = Widget("Start", 0).AddComponent<boStartBtn>()).gameObject });

            // Without ProfileNamed the first click opens RenameProfile; once the flag is set, the
            // second click is given three seconds of run time to reach the intro scene.
            Click(start);
            StandIn.Frame(2);
            Assert.Equal("RenameProfile", opened[opened.Count - 1]);

            SetGlobal("ProfileNamed", true);
            Click(start);
            StandIn.Run(3f);
            Assert.Equal("Main_Intro_Full_Part1", opened[opened.Count - 1]);
            Assert.NotNull(GameObject.Find("intro"));
        }

        [Fact]
        public void StartButtonContinuesTheLevelSavedInTheProfile()
        {
            GameHost.Boot();
            GameHost.AddScene("Hall", () => new[] { new GameObject("hall") });
            SetGlobal("ProfileNamed", true);
            // The saved level name Hall decides which scene the button loads; afterwards MainMenu
            // is no longer loaded.
            SetGlobal("_CurrentLevelName_Saved", "Hall");
            Button_Start start = null;
            Panel("MainMenu", () => new[] { UICam(), (start = Widget("Start", 0).AddComponent<Button_Start>()).gameObject });

            Click(start);
            StandIn.Run(3f);

            Assert.Equal("Hall", GameManager.Instance.GetCurrentLevelName());
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("MainMenu"));
        }

        /// <summary>
        /// Builds the profile list: buttons stacked two units apart in y under one root, each with
        /// a child label and a delete widget three units to its right, plus an Add button at x -3.
        /// promptScene goes into each button's PromtDelete_SceneName, and the default empty string
        /// is what the test that deletes without a prompt uses.
        /// </summary>
        static ProfileVisual ProfilePanel(int buttons, string promptScene = "")
        {
            ProfileVisual visual = null;
            Panel("Profiles", () =>
            {
                var root = new GameObject("Profiles");
                var list = new List<ProfileButton>();
                for (int i = 0; i < buttons; i++)
                {
                    var b = Widget("Profile" + i, 0, i * 2, root.transform).AddComponent<ProfileButton>();
                    new GameObject("Label").AddComponent<UILabel>().transform.parent = b.transform;
                    b.PromtDelete_SceneName = promptScene;
                    var del = Widget("Delete" + i, 3, i * 2, b.transform).AddComponent<ProfileDeleteButton>();
                    del.ButtonProfile = b;
                    b.DeleteButton = del.gameObject;
                    list.Add(b);
                }
                visual = root.AddComponent<ProfileVisual>();
                visual.ProfileButtons = list.ToArray();
                (visual.AddProfileButton = Widget("Add", -3, 0, root.transform)).AddComponent<UIButton>();
                return new[] { UICam(), root };
            });
            return visual;
        }

        /// <summary>
        /// A hidden button reads as null, so buttons beyond the number of profiles show up as null
        /// entries.
        /// </summary>
        static string Shown(ProfileButton b) => b.gameObject.activeSelf ? b.GetComponentInChildren<UILabel>().text : null;

        [Fact]
        public void ProfileButtonsListTheProfilesAndAClickSwitchesToThatProfilesOwnData()
        {
            GameHost.Boot();
            Use("ANNA");
            SetGlobal("Coins", 5);
            ProfileVisual visual = ProfilePanel(3);
            ProfileButton[] b = visual.ProfileButtons;
            // Three buttons for two profiles: the third is hidden, and the selected ANNA label
            // uses SelectedColor.
            Assert.Equal(new[] { "player", "ANNA", null }, new[] { Shown(b[0]), Shown(b[1]), Shown(b[2]) });
            Assert.Equal(b[1].SelectedColor, b[1].GetComponentInChildren<UILabel>().color);

            // Selecting player hides ANNA's Coins, and selecting ANNA again brings them back, so
            // each profile keeps its own variables.
            Click(b[0]);
            Assert.Equal("player", Selected);
            Assert.False(Has("Coins"));
            Assert.Equal(b[1].NormalColor, b[1].GetComponentInChildren<UILabel>().color);

            Click(b[1]);
            Assert.Equal("ANNA", Selected);
            Assert.Equal(5, Global<int>("Coins"));
        }

        [Fact]
        public void AddProfilePanelCreatesAndSelectsTheProfileClosesAndTheFullListDisablesAdding()
        {
            GameHost.Boot();
            ProfileVisual visual = ProfilePanel(2);
            // With only player, two buttons leave room, so Add starts enabled.
            Assert.True(visual.AddProfileButton.GetComponent<UIButton>().isEnabled);
            UIButton create = null;
            Panel("AddProfile", () =>
            {
                var form = new GameObject("Form").AddComponent<NewProfileVisual>();
                form.ProfileNameObject = Label("Zoe").gameObject;
                create = Widget("Create", 0, -3).AddComponent<UIButton>();
                // The form is driven through a UIButton whose onClick calls CreateClick by name;
                // unlike boNewProfile, this path keeps the name Zoe as typed.
                create.onClick.Add(new EventDelegate(form, "CreateClick"));
                return new[] { form.gameObject, form.ProfileNameObject, create.gameObject };
            });

            Click(create);
            StandIn.Frame(3);

            // Zoe fills the second of the two buttons, so adding is disabled, and the AddProfile
            // scene has been unloaded.
            Assert.Equal("Zoe", Selected);
            Assert.Equal("Zoe", Shown(visual.ProfileButtons[1]));
            Assert.False(visual.AddProfileButton.GetComponent<UIButton>().isEnabled);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("AddProfile"));
        }

        [Fact]
        public void DeletingTheSelectedProfileThroughItsPromptSelectsTheFirstAndDropsItsData()
        {
            GameHost.Boot();
            Use("ANNA");
            SetGlobal("Coins", 5);
            boPromtDeleteClick yes = null;
            // The prompt scene holds the Yes button, captured when the delete click loads that
            // scene.
            GameHost.AddScene("PromptDelete", () => new[] { (yes = Widget("Yes", 0, -3).AddComponent<boPromtDeleteClick>()).gameObject });
            ProfileVisual visual = ProfilePanel(2, "PromptDelete");

            // DeleteButton is a GameObject, so its transform is passed to Click.
            Click(visual.ProfileButtons[1].DeleteButton.transform);
            StandIn.Frame(2);
            // The delete click only opens the prompt; the profile is removed when Yes is clicked.
            Assert.Equal(new[] { "player", "ANNA" }, Profiles());
            Click(yes);

            Assert.Equal(new[] { "player" }, Profiles());
            Assert.Equal("player", Selected);
            Assert.False(visual.ProfileButtons[1].gameObject.activeSelf);
            // With one profile left, its button hides its delete widget, and recreating ANNA
            // starts without the old Coins.
            Assert.False(visual.ProfileButtons[0].DeleteButton.activeSelf);
            Use("ANNA");
            Assert.False(Has("Coins"));
        }

        [Fact]
        public void DeletingAnotherProfileKeepsTheSelectionWithItsUnsavedValuesAndTheLastProfileStays()
        {
            GameHost.Boot();
            Use("ANNA");
            ProfileVisual visual = ProfilePanel(2);
            SetGlobal("Coins", 5);

            // With an empty prompt scene, clicking the other profile's delete leaves the selection
            // and its unsaved Coins untouched; calling DeleteClick directly then removes player
            // and leaves ANNA.
            Click(visual.ProfileButtons[0].DeleteButton.transform);
            Assert.Equal("ANNA", Selected);
            Assert.Equal(5, Global<int>("Coins"));

            visual.DeleteClick();
            Assert.Equal(new[] { "ANNA" }, Profiles());
        }

        [Fact]
        public void ProfilesAndTheirVariablesComeBackAfterARestart()
        {
            GameHost.Boot();
            GameHost.LoadScene("Empty", () => new[] { new GameObject("empty") });
            Use("ANNA");
            SetGlobal("Coins", 5);
            // Local variables are scoped by a further name, here Hall, and come back after the
            // restart like globals.
            Profile.SaveLocalVar("Opened", true, "Hall");

            // Nothing here calls Profile.Save, so the data checked below has to be written during
            // Restart's quit and teardown.
            Restart();

            Assert.Equal(new[] { "player", "ANNA" }, Profiles());
            Assert.Equal("ANNA", Selected);
            Assert.Equal(5, Global<int>("Coins"));
            Assert.True(Profile.LoadLocalVar<bool>("Opened", "Hall"));
        }

        [Fact]
        public void ResetButtonClearsTheSelectedProfilesProgressForGoodButKeepsItNamed()
        {
            GameHost.Boot();
            SetGlobal("Coins", 5);
            SetGlobal("Shared", true, true);
            Button_ResetProfile reset = null;
            Panel("Debug", () => new[] { UICam(), (reset = Widget("Reset", 0).AddComponent<Button_ResetProfile>()).gameObject });

            // The Restart after the click checks that the reset reached the saved data: Coins is
            // gone, while ProfileNamed and the shared value remain.
            Click(reset);
            Restart();

            Assert.False(Has("Coins"));
            Assert.True(Global<bool>("ProfileNamed"));
            Assert.True(Global<bool>("Shared", true));
        }

        [Fact]
        public void DifficultySelectorSavesTheChoiceWrapsWithNextAndShowsItAfterARestart()
        {
            GameHost.Boot();
            DifficultySelector sel = null;
            ButtonDifficultyNext next = null;
            Func<IEnumerable<GameObject>> build = () =>
            {
                var root = new GameObject("Difficulty");
                var label = Label("").gameObject;
                // These names double as the toggles' onChange targets on the selector, so each
                // toggle calls its matching Select method.
                var names = new[] { "SelectCasual", "SelectAdvance", "SelectExpert" };
                var toggles = new UIToggle[3];
                // Toggles sit at x -3, -2 and -1, parented under the root.
                for (int i = 0; i < 3; i++) (toggles[i] = Toggle(names[i], i - 3)).transform.parent = root.transform;
                sel = root.AddComponent<DifficultySelector>();
                for (int i = 0; i < 3; i++) toggles[i].onChange.Add(new EventDelegate(sel, names[i]));
                sel.toggles = toggles;
                // The label text is the prefix plus the difficulty index, for example
                // Options/Difficulty_1 for the starting index 1.
                sel.DifficultyTextPrefix = "Options/Difficulty_";
                sel.DifficultyLabel = label.AddComponent<I2.Loc.Localize>();
                (next = Widget("Next", 2, 0, root.transform).AddComponent<ButtonDifficultyNext>()).Difficulty = sel;
                return new[] { UICam(), root, label };
            };
            Panel("Options", build);
            Assert.True(sel.toggles[1].value);
            Assert.Equal("Options/Difficulty_1", sel.DifficultyLabel.GetComponent<UILabel>().text);

            // Choosing Expert stores 2 in GameDifficulty; Next then wraps from 2 back to 0,
            // Casual.
            Click(sel.toggles[2]);
            Assert.Equal(2, Global<int>("GameDifficulty"));
            Click(next);
            Assert.Equal(GameDifficulty.Casual, GameManager.Instance.GetDifficulty());
            Assert.Equal("Options/Difficulty_0", sel.DifficultyLabel.GetComponent<UILabel>().text);

            Restart();
            Panel("Options", build);
            // After the restart the stored Casual is shown on the first toggle.
            Assert.True(sel.toggles[0].value);
            Assert.False(sel.toggles[1].value);
        }

        [Fact]
        public void DifficultyNextButtonReportsTheNewDifficultyWhenThePanelCloses()
        {
            GameHost.Boot();
            ButtonDifficultyNext next = null;
            Panel("Options", () =>
            {
                next = Widget("Next", 0).AddComponent<ButtonDifficultyNext>();
                // The selector gets no toggles or label. Next moves it from the starting
                // difficulty to Expert, and the analytics event carrying that value is looked for
                // after the Options scene is unloaded.
                next.Difficulty = next.gameObject.AddComponent<DifficultySelector>();
                return new[] { UICam(), next.gameObject };
            });

            Click(next);
            PRIRATIX.SceneManager.Instance.UnloadScene("Options");
            StandIn.Frame(2);

            Assert.Equal("Expert", UnityEngine.Analytics.Analytics.StandInEvents.Find(e => e.name == "Difficulty Set")?.values["New Difficulty"]);
        }

        [Fact]
        public void SingleLevelModeKeepsTheStoredDifficultyAndValuesAndAnOutOfRangeValueFallsBackToHard()
        {
            GameHost.Boot();
            GameManager gm = GameManager.Instance;
            gm.SetDifficulty(GameDifficulty.Expert);
            SetGlobal("Coins", 5);

            // In single level mode SetDifficulty and SetGlobal do not change the stored values:
            // after leaving that mode the difficulty is still Expert and Coins is still 5.
            gm.IsSingleLevelMode = true;
            gm.SetDifficulty(GameDifficulty.Casual);
            SetGlobal("Coins", 9);
            Assert.Equal(GameDifficulty.Expert, gm.GetDifficulty());
            gm.IsSingleLevelMode = false;

            Assert.Equal(GameDifficulty.Expert, gm.GetDifficulty());
            Assert.Equal(5, Global<int>("Coins"));
            // A stored 7 lies outside the enum, so GetDifficulty returns Hard and writes 1 back.
            SetGlobal("GameDifficulty", 7);
            Assert.Equal(GameDifficulty.Hard, gm.GetDifficulty());
            Assert.Equal(1, Global<int>("GameDifficulty"));
        }
    }
}
