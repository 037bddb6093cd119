/*
 * Drives single level scripts and menu buttons through helpers imported statically from
 * HiddenObjectTests and HudTests. Each test boots, then builds the objects a scene needs inside a
 * factory given to GameHost.LoadScene, GameHost.AddScene or LoadLevel. Several factories keep
 * their root inactive while wiring components and activate it last, so Unity starts those
 * components with their fields already set. Actions are shared through advActionsManager's
 * per-scene dictionary, which some tests fill before loading a level that looks actions up by
 * name. The tests then press, click, drag or advance time and check loaded scenes, saved values,
 * tutorial stages and action state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;
using ZENNOTO;
using static Game.Tests.HiddenObjectTests;
using static Game.Tests.HudTests;

namespace Game.Tests
{
    public class LevelHelperTests
    {
        /// <summary>
        /// The actions manager's action lists, keyed by scene name; tests replace a scene's whole
        /// list before loading it.
        /// </summary>
        static Dictionary<string, List<advAction>> Graph => advActionsManager.GetInstance().Actions;
        static TutorialsManager Tutorials => TutorialsManager.GetInstance();
        static bool Loaded(string scene) => PRIRATIX.SceneManager.IsSceneLoaded(scene);

        /// <summary>
        /// The first `collected` of `total` items are marked collected; for example, Items("Facts",
        /// 1) gives Facts0 collected and Facts1 not, and Items("Figurines", 0) gives none.
        /// </summary>
        static Collection Items(string name, int collected, int total = 2)
        {
            var c = ScriptableObject.CreateInstance<Collection>();
            c.Name = name;
            for (int i = 0; i < total; i++)
            {
                var item = ScriptableObject.CreateInstance<CollectionItem>();
                item.Name = name + i; item.Collection = c;
                c.GetAllItems().Add(item);
                if (i < collected) c.SetItemCollected(item, true, true);
            }
            return c;
        }

        /// <summary>
        /// Makes a CollectionMode button at (x, 0) under parent, binds it to the collection, then
        /// adds T to the same GameObject and returns it.
        /// </summary>
        static T Mode<T>(string name, Transform parent, Collection c, float x) where T : Component
        {
            var mode = Button<CollectionMode>(name, parent, x, 0);
            mode.collection = c;
            return mode.gameObject.AddComponent<T>();
        }

        [Fact]
        public void ASelectedCollectionModeButtonIsDisabledAndAnEmptyOneIsHidden()
        {
            GameHost.Boot();
            boCollectionModeButton facts = null, letters = null, figurines = null;
            GameHost.LoadScene("Diary_Collections", () =>
            {
                var visual = Go("Collections");
                facts = Mode<boCollectionModeButton>("Facts", visual.transform, Items("Facts", 1), -3);
                letters = Mode<boCollectionModeButton>("Letters", visual.transform, Items("Letters", 2), 0);
                figurines = Mode<boCollectionModeButton>("Figurines", visual.transform, Items("Figurines", 0), 3);
                // Figurines is the only mode taken off AlwaysVisible and the only one with nothing
                // collected, so it alone is expected hidden.
                figurines.AlwaysVisible = false;
                visual.AddComponent<CollectionVisual>();
                return new[] { UICam().gameObject, visual };
            });
            Assert.False(figurines.gameObject.activeSelf);

            // The two presses check the swap both ways, so a button left disabled after losing the
            // selection fails the second pair.
            Press(letters);
            Assert.False(letters.GetComponent<UIButton>().isEnabled);
            Assert.True(facts.GetComponent<UIButton>().isEnabled);
            Press(facts);
            Assert.False(facts.GetComponent<UIButton>().isEnabled);
            Assert.True(letters.GetComponent<UIButton>().isEnabled);
        }

        [Fact]
        public void TheFigurinesButtonIsEnabledOnlyOnceAFigurineIsCollected()
        {
            GameHost.Boot();
            Collection figurines = Items("Figurines", 0);
            // The setup lambda adds the UIButton and binds the collection; one frame then passes
            // before isEnabled is read.
            ButtonFigurines button = Late<ButtonFigurines>("Figurines", b => { b.gameObject.AddComponent<UIButton>(); b.Figurines = figurines; });
            StandIn.Frame();
            Assert.False(button.GetComponent<UIButton>().isEnabled);

            // The second of two figurines is collected, and a new button is built instead of
            // reusing the first, so the check is on a button created after the collection changed.
            figurines.SetItemCollected(figurines.GetAllItems()[1], true, true);
            button = Late<ButtonFigurines>("Figurines", b => { b.gameObject.AddComponent<UIButton>(); b.Figurines = figurines; });
            StandIn.Frame();
            Assert.True(button.GetComponent<UIButton>().isEnabled);
        }

        [Fact]
        public void TheDiaryActArrowsOpenTheNearestOpenActPastTheCurrentOne()
        {
            GameHost.Boot();
            var acts = new List<ButtonBase>();
            boDiaryActSelector next = null, prev = null;
            // Only Act1, Act3 and Act4 are registered; Act2 is the scene being loaded, whose
            // button is index 1.
            foreach (string act in new[] { "Diary_Act1", "Diary_Act3", "Diary_Act4" }) GameHost.AddScene(act, () => new[] { Go(act) });
            GameHost.LoadScene("Diary_Act2", () =>
            {
                for (int i = 1; i <= 4; i++)
                {
                    var b = Button<Button_AddPanel>("Act" + i, null, i, 3);
                    b.SceneName = "Diary_Act" + i;
                    acts.Add(b);
                }
                acts[1].GetComponent<UIButton>().isEnabled = false; // the act shown
                acts[2].GetComponent<UIButton>().isEnabled = false; // not reached yet
                next = Button<boDiaryActSelector>("Next", null, 3, -3);
                prev = Button<boDiaryActSelector>("Prev", null, -3, -3);
                next.ActsButtons = prev.ActsButtons = acts;
                prev.IsPrevious = true;
                return acts.ConvertAll(a => a.gameObject).Concat(new[] { UICam().gameObject, next.gameObject, prev.gameObject }).ToArray();
            });

            // With buttons 1 and 2 disabled, Next passes over Act3 and opens Act4 at index 3. Prev
            // opens Act1, the only enabled button before index 1.
            Press(next);
            Assert.True(Loaded("Diary_Act4"));
            Assert.False(Loaded("Diary_Act3"));
            // The press is also expected to leave GamepadManager.IsLockClick set.
            Assert.True(GamepadManager.IsLockClick);
            Press(prev);
            Assert.True(Loaded("Diary_Act1"));
        }

        [Fact]
        public void TheFigurineInfoPanelPlaysItsClosingAnimationThenUnloadsItself()
        {
            GameHost.Boot();
            Animator animator = null;
            // The Animator is added inside the factory and captured so the Closing flag can be
            // read afterwards.
            GameHost.LoadScene("FigurineInfo", () => new[] { (animator = Obj<boFigurineInfo>("Info").gameObject.AddComponent<Animator>()).gameObject });
            boFigurineInfo info = animator.GetComponent<boFigurineInfo>();

            // The flag is set at once, yet the scene is still loaded after 1.5 and gone by 2.5, so
            // the unload lands between those two times.
            info.CloseClick();
            Assert.True(animator.GetBool("Closing"));
            StandIn.Run(1.5f);
            Assert.True(Loaded("FigurineInfo"));
            StandIn.Run(1f);
            Assert.False(Loaded("FigurineInfo"));
        }

        [Fact]
        public void TheTutorialSwitchTurnsHelpOffAndOnThroughItsAction()
        {
            GameHost.Boot();
            advAction help = Action("TutorialOn", "Intro_Room");
            // IsOnce false lets the action run again, and IsSwitch true lets the second run clear
            // its executed state; runs counts this action only, one for each call.
            help.IsOnce = false; help.IsSwitch = true;
            int runs = 0;
            advActionsManager.OnActionExecute += a => runs += a == help ? 1 : 0;
            TuturialSwitch sw = Late<TuturialSwitch>("Switch", s => s.TutorialSwitchAction = help);

            sw.TutorialOn();
            Assert.True(help.GetExecuted());
            sw.TutorialOff();
            Assert.False(help.GetExecuted());
            Assert.Equal(2, runs);
        }

        [Fact]
        public void TheHOModeCheckboxShowsAndSavesTheModeAction()
        {
            GameHost.Boot();
            advAction mode = Action("HOModeSelect", "Gate_Start");
            // The action is placed under Gate_Start so the checkbox can find it by the two names
            // it is given.
            Graph["Gate_Start"] = new List<advAction> { mode };
            // A local function, so the checkbox can be built a second time after the first is
            // destroyed.
            UIToggle Box() => Late<boCheckboxHOMode>("HOMode", b => { b.HOModeSelectActionName = "HOModeSelect"; b.HOModeSelectActionSceneName = "Gate_Start"; },
                null).GetComponent<UIToggle>();
            UIToggle box = Box();
            Assert.True(box.value);

            // The checkbox is checked while the mode action has not run; clearing it and letting
            // the destroyed checkbox go for a frame runs the action, and a new checkbox then
            // starts unchecked.
            box.value = false;
            Object.Destroy(box.gameObject);
            StandIn.Frame();
            Assert.True(mode.GetExecuted());
            Assert.False(Box().value);
        }

        /// <summary>
        /// Builds an action for the scene and wraps it in an advActionMB of the same name, so tests
        /// can execute it or read its Action.
        /// </summary>
        static advActionMB Manual(string name, string scene) => ActionMB(name, Action(name, scene));

        [Fact]
        public void TheIntroRoomAsksForHelpThenStepsItsTutorialWithTheLampActions()
        {
            GameHost.Boot();
            Tut("IntroRoom", 8);
            Btn_TutorialYes yes = null;
            GameHost.AddScene("Question", () => new[] { UICam().gameObject, (yes = Button<Btn_TutorialYes>("Yes")).gameObject });
            var mbs = new Dictionary<string, advActionMB>();
            // One MB for each IntroRoom field; only Switch is made repeatable, like the tutorial
            // switch above.
            foreach (string n in new[] { "Switch", "Flash", "Box", "Out", "Move", "Take", "In", "On" }) mbs[n] = Manual(n, "Intro_Room");
            mbs["Switch"].Action.IsOnce = false; mbs["Switch"].Action.IsSwitch = true;
            LoadLevel("Intro_Room", () => Level(Late<IntroRoom>("Intro", r =>
            {
                r.TutorialSwitchAction = mbs["Switch"]; r.LampFlashAction = mbs["Flash"]; r.Box02OpenAction = mbs["Box"]; r.LampOutAction = mbs["Out"];
                r.LampMoveAction = mbs["Move"]; r.TakeLampAction = mbs["Take"]; r.LampInAction = mbs["In"]; r.LampOnAction = mbs["On"];
            }).gameObject));
            // Loading the room alone, before any answer, is expected to open the Question scene
            // and mark the game started for achievements.
            Assert.True(Loaded("Question"));
            Assert.True(boAchievementsChecker.Instance.GameStarted);

            Press(yes);
            Assert.False(Loaded("Question"));
            Assert.True(Profile.LoadGlobalVar<bool>("InteractiveHelp"));
            Assert.True(mbs["Switch"].Action.GetExecuted());
            Assert.Equal(1, Tutorials.TutorialCurrentStage());
            // Only Flash and On are executed, with two frames after each; the stages in between
            // are never walked, yet On is expected to end the tutorial.
            mbs["Flash"].Execute();
            StandIn.Frame(2);
            Assert.Equal(2, Tutorials.TutorialCurrentStage());
            mbs["On"].Execute();
            StandIn.Frame(2);
            Assert.True(Tutorials.IsTutorialEnded("IntroRoom"));
        }

        [Fact]
        public void TheGateShowsTheMoveBackTutorialThenTheDiaryOneWhichTheDiaryCloses()
        {
            GameHost.Boot();
            Tut("Mobile_MoveBack", 1);
            Tut("Diary");
            GameHost.AddScene("Diary_Gate", () => new[] { Go("diary") });
            LoadLevel("Gate_Gate", () => Level(Obj<boGateGate>("Gate").gameObject));
            // Right after load no tutorial is showing; the move-back one is expected only after
            // 0.6.
            Assert.False(Tutorials.IsTutorialStarted());
            StandIn.Run(0.6f);
            Assert.True(Tutorials.IsTutorialStarted("Mobile_MoveBack"));

            // Closing it starts the Diary tutorial after another 0.6 and saves
            // DiaryTutorialStarted for Gate_Gate; opening the Diary_Gate panel then closes that
            // tutorial.
            Tutorials.TutorialClose();
            StandIn.Run(0.6f);
            Assert.True(Tutorials.IsTutorialStarted("Diary"));
            Assert.True(Saved<bool>("DiaryTutorialStarted", "Gate_Gate"));
            PRIRATIX.SceneManager.Instance.LoadPanel("Diary_Gate");
            StandIn.Frame(2);
            Assert.False(Tutorials.IsTutorialStarted());
        }

        [Fact]
        public void TheLivingroomStartsTheHiddenObjectTutorialOnlyOnce()
        {
            GameHost.Boot();
            Tut("HiddenObject", 3);
            Graph["Sisters_Aquarium"] = new List<advAction> { Action("AquariumHO", "Sisters_Aquarium") };
            // The factory is kept so the same room can be loaded twice; after the first tutorial
            // is closed, the second load must not start it again.
            System.Func<GameObject[]> room = () => Level(Late<SistersLivingroom>("Room", r => { r.Sisters_Aquarium_HO_Action = "AquariumHO"; r.Sisters_Aquarium_HO_Scene = "Sisters_Aquarium"; }).gameObject);
            LoadLevel("Sisters_Livingroom", room);
            Assert.True(Tutorials.IsTutorialStarted("HiddenObject"));
            Assert.Equal(0, Tutorials.TutorialCurrentStage());

            Tutorials.TutorialClose();
            PRIRATIX.SceneManager.Instance.UnloadScene("Sisters_Livingroom", true);
            // Two frames let the unload finish before the reload.
            StandIn.Frame(2);
            LoadLevel("Sisters_Livingroom", room);
            Assert.False(Tutorials.IsTutorialStarted());
        }

        [Fact]
        public void TheGateStartSceneShowsTheFirstActOnceItsActionRan()
        {
            GameHost.Boot();
            advActionMB act = Manual("Act 1", "Gate_Start");
            // Marked executed before the level loads, so Gate_Start is expected to set the Act1
            // flag while it starts.
            act.Action.SetExecuted(true);
            Animator anim = null;
            // anim is assigned inside the setup lambda, so it is only set once LoadLevel has built
            // the scene.
            LoadLevel("Gate_Start", () => Level(act.gameObject, Late<Gate_Start>("Gate", g => { g.action = act; g.anim = anim = g.gameObject.AddComponent<Animator>(); }).gameObject));
            Assert.True(anim.GetBool("Act1"));
        }

        [Fact]
        public void ATapOnAZoomsCloseButtonClosesItOrOnlyHidesIt()
        {
            GameHost.Boot();
            boButtonClose close = null;
            // The factory reads hide when Gate_Box is built, so each loop pass gets a button with
            // that pass's Hide value.
            bool hide = false;
            GameHost.AddScene("Gate_Box", () =>
            {
                // The object stays inactive while ClickableObject and boButtonClose are added and
                // Hide is set, then is re-enabled, so both components start with Hide in place.
                GameObject b = Go("Close", null, new Vector3(2, 2, 0), true);
                b.SetActive(false);
                b.AddComponent<ClickableObject>();
                close = b.AddComponent<boButtonClose>();
                close.Hide = hide;
                b.SetActive(true);
                return new[] { b };
            });
            LoadLevel("Gate_Start", () => Level());
            // Both passes return to Gate_Start; with Hide false the zoom is expected unloaded,
            // with Hide true it stays loaded but is not the current level.
            foreach (bool h in new[] { false, true })
            {
                hide = h;
                GameManager.Instance.StartLevel("Gate_Box", false, true, false);
                StandIn.Run(1f);
                Assert.Equal("Gate_Box", GameManager.Instance.GetCurrentLevelName());
                ClickOn(close);
                StandIn.Run(1f);
                Assert.Equal("Gate_Start", GameManager.Instance.GetCurrentLevelName());
                Assert.Equal(h, Loaded("Gate_Box"));
            }
        }

        [Fact]
        public void TheDoorShowsTheLongTouchTutorialThenTheDoorOneAndThePeepholeEndsIt()
        {
            GameHost.Boot();
            Tut("Mobile_LongTouch", 1);
            Tut("IntroDoor", 3);
            Profile.SaveGlobalVar("InteractiveHelp", true);
            advActionMB knock = Manual("Knock", "Intro_Door");
            knock.Action.SetExecuted(true);
            GameObject door = Go("Door", null, default, true);
            door.AddComponent<LongTouchObject>();
            LoadLevel("Intro_Door", () => Level(knock.gameObject, door, Obj<IntroDoor>("Intro").gameObject));
            Assert.False(knock.Action.GetExecuted());
            StandIn.Run(0.6f);
            Assert.True(Tutorials.IsTutorialStarted("Mobile_LongTouch"));

            // The pointer is pressed over the door's screen point and held for 1.2, then released;
            // after 0.6 the long-touch tutorial must be ended and IntroDoor started.
            StandIn.MouseMove(Camera.main.WorldToScreenPoint(door.transform.position));
            StandIn.MouseDown();
            StandIn.Run(1.2f);
            StandIn.MouseUp();
            StandIn.Run(0.6f);
            Assert.True(Tutorials.IsTutorialEnded("Mobile_LongTouch"));
            Assert.True(Tutorials.IsTutorialStarted("IntroDoor"));
            // Opening the peephole zoom moves IntroDoor to stage 1, and unloading it ends that
            // tutorial.
            GameHost.LoadScene("Intro_Glazok", () => new[] { Obj<IntroGlazokZoom>("Glazok").gameObject });
            Assert.Equal(1, Tutorials.TutorialCurrentStage());
            PRIRATIX.SceneManager.Instance.UnloadScene("Intro_Glazok", true);
            StandIn.Frame(2);
            Assert.True(Tutorials.IsTutorialEnded("IntroDoor"));
        }

        // The game's resources plus one more file, in a folder of this test's own.
        static void WithResource(string path, string text)
        {
            // Every file under the current resources path is copied, with its relative path kept,
            // into a new GUID-named folder in the temp directory, so each call gets its own tree.
            string from = StandIn.ResourcesPath, to = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string dst = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(dst));
                // File.Copy without overwrite throws if the target exists; the new GUID folder
                // starts empty.
                File.Copy(f, dst);
            }
            string file = Path.Combine(to, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Written after the copy, so this text replaces any copied file at the same relative
            // path.
            File.WriteAllText(file, text);
            // ResourcesPath is switched only now, so later loads read the complete copied tree.
            StandIn.ResourcesPath = to;
        }

        [Fact]
        public void TheWalkthroughListsItsChaptersAndAChapterOpensItsPageWhichThePageButtonsTurn()
        {
            GameHost.Boot();
            // Two chapters: Gate with two pages, Sisters with one. A page's list items are
            // expected joined, so "Open " and "the gate" read as "Open the gate".
            WithResource("Walkthrough/walkthrough_EN.xml", "<walkthrough><toc><ul><li>Gate</li><li>Sisters</li></ul></toc><guide><part>" +
                "<h2>Gate</h2><page><img src='g1.png'/><ul><li>Open </li><li>the gate</li></ul></page><page><img src='g2.png'/><ul><li>Dig</li></ul></page>" +
                "<h2>Sisters</h2><page><img src='s1.png'/><ul><li>Knock</li></ul></page></part></guide></walkthrough>");
            var chapters = new List<lorvozaWalkthroughChapterButton>();
            var slots = new List<lorvozaWalkthroughItemPlace>();
            lorvozaWalkthrough guide = null;
            PageChange_ButtonPrev prev = null;
            GameHost.LoadScene("Walkthrough", () =>
            {
                GameObject book = Go("Walkthrough");
                book.SetActive(false);
                Transform content = Go("Content", book.transform).transform, pages = Go("Pages", book.transform).transform;
                // Three chapter buttons for two chapters, so the third is expected hidden; two
                // slots hold the pages on view.
                for (int i = 0; i < 3; i++)
                {
                    var c = Button<lorvozaWalkthroughChapterButton>("Chapter" + i, content, -3 + 3 * i, 2);
                    c.Chapter = i; c.Label = Obj<UILabel>("Label", c.transform).gameObject;
                    chapters.Add(c);
                }
                for (int i = 0; i < 2; i++)
                {
                    var slot = Obj<lorvozaWalkthroughItemPlace>("Slot" + i, pages);
                    slot.ImagePlace = Obj<UITexture>("Image", slot.transform).gameObject;
                    slot.DescriptionPlace = Obj<UILabel>("Text", slot.transform).gameObject;
                    slots.Add(slot);
                }
                PageChange changer = book.AddComponent<PageChange>();
                (prev = Button<PageChange_ButtonPrev>("Prev", pages, -4, -3)).PageChanger = changer;
                changer.ButtonPrev = prev.gameObject;
                guide = book.AddComponent<lorvozaWalkthrough>();
                guide.Content = content.gameObject; guide.Pages = pages.gameObject; guide.PageChanger = changer;
                book.SetActive(true);
                return new[] { UICam().gameObject, book };
            });
            // Returns null for a slot whose description is inactive, which marks a slot left
            // unused.
            string Text(int slot) => slots[slot].DescriptionPlace.activeSelf ? slots[slot].DescriptionPlace.GetComponent<UILabel>().text : null;
            Assert.Equal("Sisters", chapters[1].Label.GetComponent<UILabel>().text);
            Assert.False(chapters[2].gameObject.activeSelf);
            Assert.False(guide.Pages.activeSelf);

            // The assertions treat the two slots as one spread: the pages form [g1, g2] and [s1].
            // Sisters opens spread 1, the saved page, with slot 1 empty. Prev returns to spread 0
            // with both Gate pages, and hides because no earlier spread exists.
            Press(chapters[1]);
            Assert.True(guide.Pages.activeSelf && !guide.Content.activeSelf);
            Assert.Equal("Knock", Text(0));
            Assert.Null(Text(1));
            Assert.True(slots[0].ImagePlace.activeSelf && !slots[1].ImagePlace.activeSelf);
            Assert.Equal(1, Saved<int>("_CurrentPage_", "lorvozaWalkthrough"));
            Press(prev);
            Assert.Equal("Open the gate", Text(0));
            Assert.Equal("Dig", Text(1));
            Assert.False(prev.gameObject.activeSelf);
        }

        [Fact]
        public void TrunkScrewsTakenOutStayHiddenAndTheDrillClosesTheZoom()
        {
            GameHost.Boot();
            // The screws share the screwdriver item's name, which is also the Name of the Unscrew
            // action's UseItem below.
            const string driver = "drag_MTR_screwdriver";
            TrunkOneScrew Screw(string v, float x)
            {
                GameObject go = Go(driver, null, new Vector3(x, 0, 0), true);
                go.AddComponent<DragableObject>();
                TrunkOneScrew screw = go.AddComponent<TrunkOneScrew>();
                screw.LocalVarName = v;
                return screw;
            }
            TrunkOneScrew first = Screw("Screw1", -2), second = Screw("Screw2", 2);
            // Second is marked used before the load, so it is expected hidden from the start while
            // first stays.
            second.Used = true;
            advAction unscrew = Action("Unscrew", "TrunkAHO");
            unscrew.UseItem = ScriptableObject.CreateInstance<advInventoryItem>();
            unscrew.UseItem.Name = driver;
            advActionMB close = Manual("Close_Zoom", "TrunkAHO");
            GameObject drill = Go("drag_MTR_sverlo", null, new Vector3(0, 2, 0), true);
            drill.AddComponent<DragableObject>();
            LoadLevel("TrunkAHO", () => Level(first.gameObject, second.gameObject, drill, close.gameObject, Obj<TrunkOneAHO>("Trunk").gameObject));
            Assert.True(first.gameObject.activeSelf);
            Assert.False(second.gameObject.activeSelf);

            // After the drag, Unscrew's OnExecuted is called directly. The screw then hides and
            // saves Screw1 as true for TrunkAHO, but only the drill dragged to the same zone
            // closes the zoom.
            Game.Tests.Level.Drag(first, close);
            unscrew.OnExecuted();
            Assert.False(first.gameObject.activeSelf);
            Assert.True(Saved<bool>("Screw1", "TrunkAHO"));
            Assert.False(close.Action.GetExecuted());
            Game.Tests.Level.Drag(drill.transform, close);
            Assert.True(close.Action.GetExecuted());
        }

        [Fact]
        public void TheBasementLockShowsEachKeyedDigitAndOpensOnTheCode()
        {
            GameHost.Boot();
            var keys = new List<Minigames.mgPasswordItem>();
            boBasementLock lockGame = null;
            Minigames.MinigameObserver observer = null;
            LoadLevel("Basement_Lock", () =>
            {
                GameObject root = Go("Basement");
                root.SetActive(false);
                lockGame = Obj<boBasementLock>("Lock", root.transform);
                // The code is 312, three digits long; the keys carry Bit values 1, 2 and 3, and
                // each display holds digit objects 0 to 3.
                lockGame.CodeLength = 3; lockGame.ValidCode = 312;
                for (int i = 1; i <= 3; i++)
                {
                    // 2 * i - 4 places the keys at x -2, 0 and 2 for i from 1 to 3.
                    Minigames.mgPasswordItem key = Obj<Minigames.mgPasswordItem>("Key" + i, lockGame.transform, new Vector3(2 * i - 4, -2, 0), true);
                    key.Bit = i;
                    key.gameObject.AddComponent<ClickableObject>();
                    keys.Add(key);
                    boDisplayDigit display = Obj<boDisplayDigit>("Display" + i, lockGame.transform);
                    for (int d = 0; d <= 3; d++) { boDigit digit = Obj<boDigit>("D" + d, display.transform); digit.digit = d; display.digits.Add(digit); }
                    lockGame.DisplayDigits.Add(display);
                }
                lockGame.ClickableItems.AddRange(keys);
                observer = Obj<Minigames.MinigameObserver>("Observer", root.transform);
                observer.Difficulties.Add(new Minigames.MinigameObserver.DifficultyList { Controllers = new List<Minigames.MinigameController> { lockGame } });
                observer.MinigameAction = Manual("Opened", "Basement_Lock");
                root.SetActive(true);
                return Level(root, observer.MinigameAction.gameObject);
            });
            // True when exactly the digit objects equal to `digit` are active; -1 matches none, so
            // Shows(1, -1) checks that display 1 is blank.
            bool Shows(int display, int digit) => lockGame.DisplayDigits[display].digits.TrueForAll(d => d.gameObject.activeSelf == (d.digit == digit));

            // keys[2] has Bit 3, so display 0 shows 3 and display 1 is still blank; Bits 1 and 2
            // then complete 3, 1, 2, which is 312.
            ClickOn(keys[2]);
            Assert.True(Shows(0, 3) && Shows(1, -1));
            ClickOn(keys[0]);
            ClickOn(keys[1]);
            Assert.True(Shows(1, 1) && Shows(2, 2));
            StandIn.Run(2f);
            Assert.True(observer.MinigameAction.Action.GetExecuted());
        }

        [Fact]
        public void TheClockHandsTurnOnlyOnceTheLidIsOpenAndTheRightTimeRunsTheFinalAction()
        {
            GameHost.Boot();
            advActionMB lid = Manual("OpenClock", "Sisters_ClockTop"), final = Manual("SetTime", "Sisters_ClockTop");
            // Each hand turns in 90-degree steps on click, has no random start and targets 90; the
            // test expects one click per hand to reach the target.
            Minigames.mgRotationItem Hand(string name, float x)
            {
                GameObject go = Go(name, null, new Vector3(x, 0, 0), true);
                RotateObject rotate = go.AddComponent<RotateObject>();
                rotate.RotationStep = new Vector3(0, 0, 90); rotate.RotationSpeed = new Vector3(0, 0, 360); rotate.RotationByDrag = false;
                var hand = go.AddComponent<Minigames.mgRotationItem>();
                hand.RandomRotation = false; hand.TargetRotation = new Vector3(0, 0, 90);
                return hand;
            }
            Minigames.mgRotationItem hour = Hand("Hour", -2), minute = Hand("Minute", 2);
            Assert.False(advAutoPlay.Instance.IsEnabled); // up, and switched off, before any level as at the game's start
            StandIn.Frame();
            LoadLevel("Sisters_ClockTop", () => Level(lid.gameObject, final.gameObject, hour.gameObject, minute.gameObject,
                Late<Sisters_ClockTopZoom>("Clock", c => { c.HourArrow = hour; c.MinuteArrow = minute; c.OpenClockAction = lid; c.FinalAction = final; }).gameObject));
            // Both hands must stay disabled until the lid action runs.
            Assert.False(hour.enabled || minute.enabled);

            lid.Execute();
            StandIn.Frame();
            Assert.True(hour.enabled && minute.enabled);
            ClickOn(hour);
            StandIn.Run(0.5f);
            Assert.False(final.Action.GetExecuted());
            ClickOn(minute);
            StandIn.Run(0.5f);
            Assert.True(final.Action.GetExecuted());
        }

        [Fact]
        public void ADialTurnsWithADragAroundItAndSnapsToItsStep()
        {
            GameHost.Boot();
            GameObject dial = Go("Dial", null, default, true);
            dial.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
            RotateObject rotate = dial.AddComponent<RotateObject>();
            rotate.RotationStep = new Vector3(0, 0, 90); rotate.RotationByClick = false;
            int ends = 0;
            rotate.OnRotateEnd += o => ends++;
            LoadLevel("Dial", () => Level(dial));

            // The pointer sweeps from 5 to 75 degrees at radius 0.8, inside the 2 by 2 collider,
            // in 10-degree steps over eight frames. It is pressed only at the first point. The
            // 70-degree drag must snap to the 90 step on release and fire OnRotateEnd once.
            for (int a = 5; a <= 75; a += 10)
            {
                StandIn.MouseMove(Camera.main.WorldToScreenPoint(new Vector3(0.8f * Mathf.Cos(a * Mathf.Deg2Rad), 0.8f * Mathf.Sin(a * Mathf.Deg2Rad), 0)));
                if (a == 5) StandIn.MouseDown();
                StandIn.Frame();
            }
            StandIn.MouseUp();
            StandIn.Run(1f);
            Assert.Equal(90f, dial.transform.localEulerAngles.z, 1);
            Assert.Equal(1, ends);
        }

        [Fact]
        public void ZoneHighlightsComeBackWhenTheGameResumesAfterAPause()
        {
            GameHost.Boot();
            advAction stick = Action("PickStick", "Gate_Start");
            Graph["Gate_Start"] = new List<advAction> { stick };
            // advMap must already exist before the level loads.
            Assert.NotNull(advMap.Instance);
            advActionMB stickMB = null;
            LoadLevel("Gate_Start", () =>
            {
                var highlights = Obj<advHighlightsController>("Highlights");
                highlights.HighlightEffectSmall = Prefab<gzEffect>("Glow", highlights.transform);
                stickMB = ActionMB("PickStick", stick, null, false);
                return Level(highlights.gameObject, stickMB.gameObject);
            });
            // After 3 the stick has one highlight child; pausing and resuming through LockGameAll,
            // then another 3, must add a second.
            StandIn.Run(3f);
            Assert.Equal(1, stickMB.transform.childCount);

            GameManager.Instance.LockGameAll(true);
            StandIn.Frame();
            GameManager.Instance.LockGameAll(false);
            StandIn.Run(3f);
            Assert.Equal(2, stickMB.transform.childCount);
        }

        [Fact]
        public void TheLongPressZoneIconsGoWhenAZoomOpensOverTheirLevel()
        {
            GameHost.Boot();
            // A cursor named DefaultAction is registered to go with the Icon_DefaultAction prefab.
            var cursor = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            cursor.Name = "DefaultAction";
            CursorsManager.GetAllCursors().Add(cursor);
            GameObject hint = Go("Hint", null, default, true);
            hint.AddComponent<LongTouchObject>();
            hint.AddComponent<TF1.boHintDisplayActiveZones>().IconsPrefabs.Add(Prefab("Icon_DefaultAction"));
            GameHost.AddScene("Gate_Box", () => new[] { Go("box") });
            LoadLevel("Gate_Start", () => Level(Manual("PickStick", "Gate_Start").gameObject, hint));
            // The same long press as the door test: press over the hint, hold 1.2, release, then
            // one frame.
            StandIn.MouseMove(Camera.main.WorldToScreenPoint(hint.transform.position));
            StandIn.MouseDown();
            StandIn.Run(1.2f);
            StandIn.MouseUp();
            StandIn.Frame();
            Assert.NotNull(GameObject.Find("Icon_DefaultAction(Clone)"));

            // Opening the Gate_Box zoom over Gate_Start must remove the icon clones.
            GameManager.Instance.StartLevel("Gate_Box", false, true, false);
            StandIn.Run(1f);
            Assert.Null(GameObject.Find("Icon_DefaultAction(Clone)"));
        }
    }
}
