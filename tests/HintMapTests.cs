/*
 * Exercises the adventure HUD, the map, tutorials, hints and per-level menus as xunit facts. Every
 * fact starts with GameHost.Boot(), builds its scenes in code through builders registered with
 * GameHost, drives clicks and time with StandIn, and then asserts on buttons, loaded scenes,
 * tutorial state and the action graph. The static helpers build a UI camera, clickable buttons and
 * tutorials. ClickButton projects a button's world position through that UI camera so the
 * simulated click lands on its collider. Graph exposes the shared action dictionary, which several
 * facts fill for their levels before first touching advMap.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;
using ZENNOTO;
using static Game.Tests.HiddenObjectTests;

namespace Game.Tests
{
    public class HintMapTests
    {
        /// <summary>
        /// Builds an orthographic camera carrying UICamera and returns its GameObject so it can go
        /// straight into a scene builder's array. ClickButton finds this camera with
        /// FindObjectOfType, so any fact that clicks must create one first.
        /// </summary>
        static GameObject UICam()
        {
            Camera cam = Obj<Camera>("UI Camera");
            cam.orthographic = true;
            cam.gameObject.AddComponent<UICamera>();
            return cam.gameObject;
        }

        // An NGUI button of type T, named as the object it stands for.
        static T Button<T>(string name, Transform parent = null, float x = 4, float y = -3) where T : ButtonBase
        {
            // The unit BoxCollider is what ClickButton's screen-space click hits; when x and y are
            // not given, the button stands at (4, -3, 0).
            GameObject go = Go(name, parent, new Vector3(x, y, 0));
            go.AddComponent<BoxCollider>().size = Vector3.one;
            go.AddComponent<UIButton>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Converts the button's world position to screen pixels through the UI camera and clicks
        /// there. It then advances two frames before returning, and the asserts that follow each
        /// click rely on that.
        /// </summary>
        static void ClickButton(Component button)
        {
            Vector3 p = Object.FindObjectOfType<UICamera>().GetComponent<Camera>().WorldToScreenPoint(button.transform.position);
            StandIn.Click(new Vector2(p.x, p.y));
            StandIn.Frame(2);
        }

        /// <summary>
        /// The builder is wrapped in a lambda and registered under the level name, then loaded
        /// through the scene manager. The two frames afterwards let the level be in place when the
        /// call returns.
        /// </summary>
        static void LoadLevel(string name, System.Func<GameObject[]> build)
        {
            GameHost.AddScene(name, () => build());
            PRIRATIX.SceneManager.Instance.LoadLevel(name);
            StandIn.Frame(2);
        }

        /// <summary>
        /// Live view of the action graph keyed by level name. Assigning an entry replaces that
        /// level's action list for the rest of the fact.
        /// </summary>
        static Dictionary<string, List<advAction>> Graph => advActionsManager.GetInstance().Actions;

        [Fact]
        public void HintButtonPointsAtAnItemToFindAndRecharges()
        {
            GameHost.Boot();
            advHintButton hint = null;
            // The HO scene has two items to find, Key and Cup, a hint button with a 5-second
            // charge, and an effect with a fly stage and a glow stage.
            HOScene s = LoadHO(() =>
            {
                hint = Button<advHintButton>("HintButton");
                hint.ChargeTimeInSeconds = 5;
                var effect = Obj<advHintEffect>("HintEffect");
                effect.EffectPrefabStage1 = Prefab<gzEffect>("Fly", effect.transform);
                effect.EffectPrefabStage2 = Prefab<gzEffect>("Glow", effect.transform);
                return new[] { UICam(), hint.gameObject, effect.gameObject };
            }, "Key", "Cup");
            var hinted = new List<GameObject>();
            // Each hinted item is recorded, so Assert.Single below proves that exactly one hint
            // fired and that it named one of the scene's items.
            s.Controller.OnHint += (item, inv, move) => hinted.Add(item);
            UIButton button = hint.GetComponent<UIButton>();
            Assert.True(button.isEnabled);

            ClickButton(hint);
            Assert.Contains(s.Items, i => i.gameObject == Assert.Single(hinted));
            Assert.True(s.Controller.HintUsed);
            Assert.False(button.isEnabled);
            // Timeline against the 5 s charge: at 1.2 s the glow clone sits on the hinted item
            // (within 0.01). By 4.0 s the glow is gone but the button is still charging. By 5.5 s
            // the charge is complete and the button is enabled again.
            StandIn.Run(1.2f);
            Assert.True(Vector3.Distance(hinted[0].transform.position, GameObject.Find("Glow(Clone)").transform.position) < 0.01f);
            StandIn.Run(2.8f);
            Assert.Null(GameObject.Find("Glow(Clone)"));
            Assert.False(button.isEnabled);
            StandIn.Run(1.5f);
            Assert.True(button.isEnabled);
        }

        [Fact]
        public void HintButtonStaysOffOnExpertUntilTheDifficultyChanges()
        {
            GameHost.Boot();
            // Expert is set before the button exists. The 3 s run is longer than the 2 s charge,
            // so the button staying disabled comes from the difficulty, not from charging.
            GameManager.Instance.SetDifficulty(GameManager.GameDifficulty.Expert);
            advHintButton hint = Button<advHintButton>("HintButton");
            hint.ChargeTimeInSeconds = 2;
            StandIn.Run(3f);
            Assert.False(hint.GetComponent<UIButton>().isEnabled);
            // Switching to Hard enables the button within one frame, with no fresh charge wait.
            GameManager.Instance.SetDifficulty(GameManager.GameDifficulty.Hard);
            StandIn.Frame();
            Assert.True(hint.GetComponent<UIButton>().isEnabled);
        }

        /// <summary>
        /// Single throws when no location button, or more than one, has the name, so each level
        /// name must appear exactly once on the map.
        /// </summary>
        static advLocationButton Loc(string level) => Object.FindObjectsOfType<advLocationButton>().Single(b => b.name == level);
        /// <summary>
        /// True when the named marker child (Current or Available) of a location button is itself
        /// active.
        /// </summary>
        static bool Mark(string level, string mark) => Loc(level).transform.Find(mark).gameObject.activeSelf;

        [Fact]
        public void MapShowsTheReachableLocationsAndAClickLoadsTheLevel()
        {
            GameHost.Boot();
            // Gate graph: Start moves to Gate; Gate has OpenGate and a move to Yard; Yard has Dig.
            // ToYard and Dig are both built with open as their last argument, and Yard's button is
            // expected to stay disabled.
            advAction open = Action("OpenGate", "Gate_Gate");
            Graph["Gate_Start"] = new List<advAction> { Action("ToGate", "Gate_Start", "Gate_Gate") };
            Graph["Gate_Gate"] = new List<advAction> { open, Action("ToYard", "Gate_Gate", "Gate_Yard", false, open) };
            Graph["Gate_Yard"] = new List<advAction> { Action("Dig", "Gate_Yard", "NULL", false, open) };
            Assert.NotNull(advMap.Instance);
            // A two-stage Map tutorial with a Next stage, then a Close stage. Opening the map is
            // expected to leave it on stage 1, and travelling from the map is expected to end it.
            Tut("Map", Stage<Tutorial_ButtonNext>("Map0"), Stage<Tutorial_ButtonClose>("Map1"));
            GameHost.AddScene("Gate_Gate", () => new[] { Go("gate") });
            // The map scene holds a boMap and one location button per level, placed at x = -3, 0
            // and 3 with y = 2. Each button has Current and Available marker children.
            GameHost.AddScene("Map_Gate", () =>
            {
                GameObject map = Go("Map");
                map.AddComponent<boMap>().sceneName = "Map_Gate";
                string[] levels = { "Gate_Start", "Gate_Gate", "Gate_Yard" };
                for (int i = 0; i < 3; i++)
                {
                    Transform b = Button<advLocationButton>(levels[i], map.transform, 3 * i - 3, 2).transform;
                    Go("Current", b);
                    Go("Available", b);
                }
                return new[] { map };
            });
            // The HUD with the map button loads before the level, so the button is already there
            // when Gate_Start comes in.
            GameHost.LoadScene("Hud", () => new[] { UICam(), Button<advMapButton>("MapButton").gameObject });
            LoadLevel("Gate_Start", () => new[] { Go("start") });

            // Opening the map from Gate_Start: Start is marked Current, Gate is marked Available
            // and is enabled, and Yard stays disabled.
            ClickButton(Object.FindObjectOfType<advMapButton>());
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Map_Gate"));
            Assert.True(Mark("Gate_Start", "Current"));
            Assert.True(Mark("Gate_Gate", "Available"));
            Assert.True(Loc("Gate_Gate").GetComponent<UIButton>().isEnabled);
            Assert.False(Loc("Gate_Yard").GetComponent<UIButton>().isEnabled);
            Assert.Equal(1, TutorialsManager.GetInstance().TutorialCurrentStage());

            // Clicking Gate loads that level, unloads the map scene and makes Gate the map's
            // current main location. The 3 s run gives the transition time to finish.
            ClickButton(Loc("Gate_Gate"));
            StandIn.Run(3f);
            Assert.Equal("Gate_Gate", GameManager.Instance.GetCurrentLevelName());
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Map_Gate"));
            Assert.Equal("Gate_Gate", advMap.CurrentMainLocation.Name);
            Assert.True(TutorialsManager.GetInstance().IsTutorialEnded("Map"));
        }

        [Fact]
        public void DiaryButtonOpensTheChaptersDiaryOnce()
        {
            GameHost.Boot();
            int opened = 0;
            // Counts every loaded scene whose name starts with Diary_. A final count of 1 shows
            // that the click without a level and the repeated click loaded nothing further.
            PRIRATIX.SceneManager.OnSceneLoad += scene => opened += scene.name.StartsWith("Diary_") ? 1 : 0;
            // The chapter diary's root is tagged Diary. Diary_ is registered as well, so any load
            // of it would be counted by the handler above.
            GameHost.AddScene("Diary_Gate", () => { GameObject d = Go("diary"); d.tag = "Diary"; return new[] { d }; });
            GameHost.AddScene("Diary_", () => new[] { Go("no diary") });
            GameHost.LoadScene("Hud", () => new[] { UICam(), Button<advDiaryButton>("DiaryButton").gameObject });
            ClickButton(Object.FindObjectOfType<advDiaryButton>()); // no level: no diary
            LoadLevel("Gate_Gate", () => new[] { Go("gate") });

            ClickButton(Object.FindObjectOfType<advDiaryButton>());
            // The chapter's diary loads as an Interface scene.
            Assert.Equal(RootObject.SceneType.Interface, PRIRATIX.SceneManager.GetLoadedScene("Diary_Gate").sceneType);
            ClickButton(Object.FindObjectOfType<advDiaryButton>());
            Assert.Equal(1, opened);
        }

        [Fact]
        public void TutorialPanelWithoutLoopStaysOnItsLastVariant()
        {
            GameHost.Boot();
            LoadLevel("Gate_Yard", () => new[] { Go("yard") });
            var shown = new List<string>();
            // Four calls with three variants and no loop: the suffix goes 0, 1, 2 and then stays
            // at 2 instead of wrapping back to 0.
            for (int i = 0; i < 4; i++)
            {
                GameManager.Instance.ShowTutorialPanel("Tip_Yard", 3, false);
                shown.Add(Object.FindObjectOfType<advTutorialPanel>().text);
            }
            Assert.Equal(new[] { "Tip_Yard_0", "Tip_Yard_1", "Tip_Yard_2", "Tip_Yard_2" }, shown);
        }

        /// <summary>
        /// The object is built inactive so the Opened and Closed children and the watched
        /// collection are assigned before the icon wakes; only then is it activated.
        /// </summary>
        static boDiaryButton DiaryIcon(Collection facts)
        {
            GameObject go = Go("Diary");
            go.SetActive(false);
            var icon = go.AddComponent<boDiaryButton>();
            icon.DiaryOpened = Go("Opened", go.transform);
            icon.DiaryClosed = Go("Closed", go.transform);
            icon.DiaryCollections.Add(facts);
            go.SetActive(true);
            return icon;
        }

        [Fact]
        public void DiaryIconOpensOnANewFactAndKeepsThatAcrossMenus()
        {
            GameHost.Boot();
            var facts = ScriptableObject.CreateInstance<Collection>();
            var fact = ScriptableObject.CreateInstance<CollectionItem>();
            boDiaryButton icon = DiaryIcon(facts);
            StandIn.Frame();
            Assert.True(icon.DiaryClosed.activeSelf && !icon.DiaryOpened.activeSelf);

            // Collecting the fact with both flags true switches the icon to Opened at once, with
            // no frame in between.
            facts.SetItemCollected(fact, true, true);
            Assert.True(icon.DiaryOpened.activeSelf && !icon.DiaryClosed.activeSelf);
            // A fresh icon built after the old one is destroyed still shows Opened, so the
            // new-item state is kept in the Collection asset rather than in the icon.
            Object.Destroy(icon.gameObject);
            icon = DiaryIcon(facts);
            StandIn.Frame(2);
            Assert.True(icon.DiaryOpened.activeSelf);
            // Clearing the collection's new item with null switches the icon back to Closed.
            facts.SetNewItemInCollection(null);
            Assert.True(icon.DiaryClosed.activeSelf);
        }

        // A tutorial stage whose prefab (kept under an inactive holder) is a button of type T.
        static TutorialStage Stage<T>(string name) where T : ButtonBase
        {
            var stage = ScriptableObject.CreateInstance<TutorialStage>();
            // The button sits at the origin under a holder made by Prefab, and its transform is
            // used as the stage prefab. Shown stages appear under the level as "name(Clone)".
            stage.StagePrefab = Button<T>(name, Prefab("holder").transform, 0, 0).transform;
            return stage;
        }

        static void Tut(string name, params TutorialStage[] stages)
        {
            // Appends the stages to a new named tutorial and adds it to TutorialsManager's global
            // list, where TutorialStart can find it by name.
            var tutorial = ScriptableObject.CreateInstance<Tutorial>();
            tutorial.TutorialName = name;
            tutorial.GetAllTutorialStages().AddRange(stages);
            TutorialsManager.GetAllTutorials().Add(tutorial);
        }

        [Fact]
        public void TutorialShowsItsStagesInTurnAndIsSavedAsEndedWhenClosedOnTheLast()
        {
            GameHost.Boot();
            Tut("Inventory", Stage<Tutorial_ButtonNext>("StageNext"), Stage<Tutorial_ButtonClose>("StageClose"));
            LoadLevel("Gate_Gate", () => new[] { UICam() });
            TutorialsManager tutorials = TutorialsManager.GetInstance();

            // TutorialStart returns true when the tutorial begins; one frame later the first
            // stage's clone is under the level scene.
            Assert.True(tutorials.TutorialStart("Inventory"));
            StandIn.Frame();
            Transform level = PRIRATIX.SceneManager.GetLoadedScene("Gate_Gate").transform;
            // Next destroys the current stage clone and advances to stage 1 without ending the
            // tutorial.
            ClickButton(level.Find("StageNext(Clone)"));
            Assert.Null(level.Find("StageNext(Clone)"));
            Assert.Equal(1, tutorials.TutorialCurrentStage());
            Assert.False(tutorials.IsTutorialEnded("Inventory"));

            // Close on the last stage destroys its clone, leaves no tutorial running and records
            // Inventory as ended.
            ClickButton(level.Find("StageClose(Clone)"));
            Assert.Null(level.Find("StageClose(Clone)"));
            Assert.False(tutorials.IsTutorialStarted());
            Assert.True(tutorials.IsTutorialEnded("Inventory"));

            Tut("Diary", Stage<Tutorial_ButtonNext>("DiaryNext"));   // next on the last stage, then close
            Assert.True(tutorials.TutorialStart("Diary"));
            StandIn.Frame();
            ClickButton(level.Find("DiaryNext(Clone)"));
            // An explicit TutorialClose after Next on the only stage still records Diary as ended.
            tutorials.TutorialClose();
            Assert.True(tutorials.IsTutorialEnded("Diary"));
        }

        [Fact]
        public void LevelHintPointsAtTheNextPlayerActionThenAtTheWayToWorkLeft()
        {
            GameHost.Boot();
            // Start has a cutscene, a pickup and a move to Gate. Only the cutscene's ActionMB gets
            // true as its fourth argument, and the expected hints skip it.
            advAction cutscene = Action("Cutscene", "Gate_Start"), stick = Action("PickStick", "Gate_Start"), toGate = Action("ToGate", "Gate_Start", "Gate_Gate");
            Graph["Gate_Start"] = new List<advAction> { cutscene, stick, toGate };
            Graph["Gate_Gate"] = new List<advAction> { Action("OpenGate", "Gate_Gate") };
            Assert.NotNull(advMap.Instance);
            var mbs = new Dictionary<string, advActionMB>();
            LoadLevel("Gate_Start", () => Level(new[] { cutscene, stick, toGate }.Select(a => (mbs[a.Name] = ActionMB(a.Name, a, null, a == cutscene)).gameObject).ToArray()));
            var hinted = new List<GameObject>();
            advMap.OnHint += (target, item, move) => hinted.Add(target);

            // The first hint points at PickStick. Once PickStick is executed, the next hint moves
            // to ToGate, whose target level Gate still has OpenGate left.
            advMap.Instance.Hint();
            mbs["PickStick"].Execute();
            advMap.Instance.Hint();
            Assert.Equal(new[] { mbs["PickStick"].gameObject, mbs["ToGate"].gameObject }, hinted);
        }

        [Fact]
        public void ItemInAHiddenZoomIsHintedThroughTheZoomEntranceAndFoundOnceShown()
        {
            GameHost.Boot();
            advActionMB entrance = null;
            advHOItem cup = null;
            // Cup lives in the shelf zoom scene, which is not loaded yet. It therefore starts
            // offscreen, and its label uses the controller's offscreen colour.
            GameHost.AddScene("Sisters_Shelf", () => new[] { (cup = Obj<advHOItem>("Cup", null, default, true)).gameObject });
            HOScene s = LoadHO(new HOScene
            {
                Extra = (sc, ho) => entrance = ActionMB("ToShelf", Action("ToShelf", Scene, "Sisters_Shelf", true), ho, false, new Vector3(0, -2, 0))
            }, null);
            var hinted = new List<GameObject>();
            s.Controller.OnHint += (item, inv, move) => hinted.Add(item);
            Assert.True(cup.IsOffscreen());
            Assert.Equal(s.Controller.LabelColorOffscreen, s.Controller.AllLabels[0].GetComponent<UILabel>().color);

            // Hint returns true and points at the zoom entrance rather than at the cup. Once the
            // zoom loads, the cup is on screen and a single click finishes the HO.
            Assert.True(s.Controller.Hint());
            Assert.Equal(entrance.gameObject, Assert.Single(hinted));
            GameManager.Instance.StartLevel("Sisters_Shelf", false, true, false);
            StandIn.Frame(2);
            Assert.False(cup.IsOffscreen());
            ClickOn(cup);
            Assert.Equal(HOState.Finished, s.Controller.State);
        }

        [Fact]
        public void ActionNeedingAnItemShowsItsHintsInTurnInTheTextPanelForAWhile()
        {
            GameHost.Boot();
            advAction door = Action("OpenDoor", "Gate_Gate");
            // Giving the action a UseItem makes each click show a hint instead of running the
            // action, as the asserts below expect.
            door.UseItem = ScriptableObject.CreateInstance<advInventoryItem>();
            advActionMB mb = null;
            LoadLevel("Gate_Gate", () =>
            {
                mb = ActionMB("OpenDoor", door, null, false);
                mb.UseItemHint = "Hints/NeedKey";
                // With hintCount 2, successive clicks show the keys NeedKey_0 and then NeedKey_1.
                mb.hintCount = 2;
                return Level(mb.gameObject);
            });

            ClickOn(mb);
            advTutorialPanel panel = Object.FindObjectOfType<advTutorialPanel>();
            // The panel is parented under the level scene's root.
            Assert.Equal("Gate_Gate", panel.transform.parent.name);
            Assert.Equal("Hints/NeedKey_0", panel.textObject.GetComponent<UILabel>().text);
            ClickOn(mb);
            // The second click reuses the same panel instead of adding another.
            Assert.Same(panel, Assert.Single(Object.FindObjectsOfType<advTutorialPanel>()));
            Assert.Equal("Hints/NeedKey_1", panel.textObject.GetComponent<UILabel>().text);
            Assert.False(door.GetExecuted());

            // Counted from the second click: the panel is not closing at 3.5 s, is closing by 4.5
            // s and is destroyed by 5.1 s. Unity's overloaded == null is what detects the
            // destroyed panel.
            StandIn.Run(3.5f);
            Assert.False(panel.IsClosing);
            StandIn.Run(1f);
            Assert.True(panel.IsClosing);
            StandIn.Run(0.6f);
            Assert.True(panel == null);
        }

        [Fact]
        public void AutoplayCheatPlaysTheHintedActionsInTurn()
        {
            GameHost.Boot();
            // Dig is built with stick as its last argument and listed first, yet autoplay is
            // expected to run PickStick before Dig.
            advAction stick = Action("PickStick", "Gate_Start"), dig = Action("Dig", "Gate_Start", "NULL", false, stick);
            Graph["Gate_Start"] = new List<advAction> { dig, stick };
            Assert.NotNull(advMap.Instance);
            Assert.False(advAutoPlay.Instance.IsEnabled);
            var order = new List<string>();
            advActionsManager.OnActionExecute += a => order.Add(a.Name);
            LoadLevel("Gate_Start", () => Level(ActionMB("Dig", dig, null, false).gameObject, ActionMB("PickStick", stick, null, false).gameObject));
            CheatsManager.Instance.SetCheatOn("Auto", true);
            // The 30 frames leave room for both actions to run; order records each executed
            // action's name as it happens.
            StandIn.Frame(30);
            Assert.Equal(new[] { "PickStick", "Dig" }, order);
        }

        [Fact]
        public void HighlightsGoToTheTopPriorityZonesAndNotToAZoomWithNothingLeft()
        {
            GameHost.Boot();
            // The shelf zoom is repeatable (IsOnce false) and already executed, and its only
            // action TakeCup is done, so the zoom has nothing left while PickStick is still open.
            advAction stick = Action("PickStick", "Gate_Start"), shelf = Action("ZoomShelf", "Gate_Start", "Gate_Shelf", true), cup = Action("TakeCup", "Gate_Shelf");
            shelf.IsOnce = false;
            shelf.SetExecuted(true);
            cup.SetExecuted(true);
            Graph["Gate_Start"] = new List<advAction> { stick, shelf };
            Graph["Gate_Shelf"] = new List<advAction> { cup };
            Assert.NotNull(advMap.Instance);
            advActionMB stickMB = null, shelfMB = null;
            LoadLevel("Gate_Start", () =>
            {
                var highlights = Obj<advHighlightsController>("Highlights");
                highlights.HighlightEffectSmall = Prefab<gzEffect>("Glow", highlights.transform);
                stickMB = ActionMB("PickStick", stick, null, false, new Vector3(-2, 0, 0));
                shelfMB = ActionMB("ZoomShelf", shelf, null, false, new Vector3(2, 0, 0));
                return Level(highlights.gameObject, stickMB.gameObject, shelfMB.gameObject);
            });

            // After 60 s a glow clone has appeared under the stick zone and none under the shelf
            // zone.
            StandIn.Run(60f);
            Assert.NotNull(stickMB.transform.Find("Glow(Clone)"));
            Assert.Null(shelfMB.transform.Find("Glow(Clone)"));
        }

        /// <summary>
        /// A level root whose advMenuSelector names the gameplay menu that level should show.
        /// </summary>
        static GameObject Menu(string name) { var m = Obj<advMenuSelector>("menu"); m.MenuName = name; return m.gameObject; }

        [Fact]
        public void EachLevelShowsItsMenuAndClosingAZoomBringsBackTheLevelsMenu()
        {
            GameHost.Boot();
            GameHost.AddScene("AdventureMenu", () => new[] { Go("adventure menu") });
            GameHost.AddScene("ZoomMenu", () => new[] { Go("zoom menu") });
            GameHost.AddScene("Gate_Box", () => new[] { Menu("ZoomMenu") });
            // Gate_Start names AdventureMenu. Two frames later that menu is loaded as an Interface
            // scene and reported as the current level's menu.
            LoadLevel("Gate_Start", () => new[] { Menu("AdventureMenu") });
            StandIn.Frame(2);
            Assert.Equal(RootObject.SceneType.Interface, PRIRATIX.SceneManager.GetLoadedScene("AdventureMenu").sceneType);
            Assert.Equal("AdventureMenu", advGameplayMenuManager.Instance.GetLevelMenu(GameManager.Instance.GetCurrentLevel()));

            // Opening the Gate_Box zoom loads ZoomMenu and unloads AdventureMenu.
            GameManager.Instance.StartLevel("Gate_Box", false, true, false);
            StandIn.Frame(3);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("ZoomMenu"));
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("AdventureMenu"));

            // Closing the zoom returns to Gate_Start, and within 1 s the menus swap back.
            GameManager.Instance.CloseZoom("Gate_Box");
            StandIn.Run(1f);
            Assert.Equal("Gate_Start", GameManager.Instance.GetCurrentLevelName());
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("AdventureMenu"));
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("ZoomMenu"));
        }
    }
}
