/*
 * Tests advInteraction node actions, action effects, tutorial and level buttons, sequence steps
 * and zoomable content, using the Level, Go, Obj and Prefab helpers alongside local builders. Make
 * creates a ScriptableObject and sets its fields inline. Seq and Run wrap steps into a Sequence
 * and start a SequenceMB. Interaction attaches an ordered node list to a clickable spot. Each test
 * boots GameHost, assembles a level, then clicks or advances time with StandIn and checks
 * GameManager, SceneManager and manager state.
 */
using System.Collections.Generic;
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;
using static Game.Tests.HiddenObjectTests;
using SM = PRIRATIX.SceneManager;

namespace Game.Tests
{
    public class SequenceTests
    {
        static GameManager GM => GameManager.Instance;

        /// <summary>
        /// Creates T and runs set on it before returning, so steps and nodes can be configured in a
        /// single expression.
        /// </summary>
        static T Make<T>(System.Action<T> set) where T : ScriptableObject
        {
            T x = ScriptableObject.CreateInstance<T>();
            set(x);
            return x;
        }

        /// <summary>
        /// The interaction's Action is the spot itself, and its actions list is a new List holding
        /// the given nodes in argument order.
        /// </summary>
        static void Interaction(advActionMB spot, params AC.Action[] actions)
        {
            advInteraction interaction = spot.gameObject.AddComponent<advInteraction>();
            interaction.Action = spot; interaction.actions = new List<AC.Action>(actions);
        }

        /// <summary>
        /// Steps are added in argument order, which is the order the runner executes them.
        /// </summary>
        static PRIRATIX.Sequence Seq(params SequenceEventBase[] steps)
        {
            var seq = ScriptableObject.CreateInstance<PRIRATIX.Sequence>();
            foreach (SequenceEventBase s in steps) seq.AddSequenceEvent(s);
            return seq;
        }

        /// <summary>
        /// Returns the runner after Run so callers can attach OnComplete or keep a reference.
        /// </summary>
        static SequenceMB Run(params SequenceEventBase[] steps)
        {
            SequenceMB runner = SequenceMB.Create(Seq(steps));
            runner.Run();
            return runner;
        }

        /// <summary>
        /// The scene's only object is the scene name in lower case.
        /// </summary>
        static void AddLevel(string name) => GameHost.AddScene(name, () => new[] { new GameObject(name.ToLower()) });

        /// <summary>
        /// Builds the same orthographic UICamera object as SceneTests.UICam, but creates the Camera
        /// through Obj.
        /// </summary>
        static GameObject UICam()
        {
            Camera cam = Obj<Camera>("UI Camera");
            cam.orthographic = true;
            cam.gameObject.AddComponent<UICamera>();
            return cam.gameObject;
        }

        /// <summary>
        /// Places the button at (x, 0, 0) under parent, which may be null, with a unit BoxCollider
        /// and a UIButton, and returns the T component.
        /// </summary>
        static T Button<T>(string name, Transform parent, float x) where T : ButtonBase
        {
            GameObject go = Go(name, parent, new Vector3(x, 0, 0));
            go.AddComponent<BoxCollider>().size = Vector3.one;
            go.AddComponent<UIButton>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Finds the UICamera, projects (x, 0, 0) through its Camera and clicks there. It then runs
        /// two frames so the click's effects are visible to the next assert. Buttons are given
        /// distinct x values so each click hits only one of them.
        /// </summary>
        static void ClickAt(float x)
        {
            Vector3 p = Object.FindObjectOfType<UICamera>().GetComponent<Camera>().WorldToScreenPoint(new Vector3(x, 0, 0));
            StandIn.Click(new Vector2(p.x, p.y));
            StandIn.Frame(2);
        }

        // ---- node actions (an advInteraction run when its action executes) ----

        [Fact]
        public void NodeActionsBeginATutorialExecuteAnActionAndRunASequenceThatExecutesAnother()
        {
            // Clicking lookSpot runs its three nodes in order: it begins Intro, executes openSpot,
            // and runs a one-step sequence that executes lightSpot. Both targets are ManualExecute
            // and neither is clicked, so their executed flags can only come from these nodes.
            GameHost.Boot();
            var tutorial = Make<Tutorial>(t => t.TutorialName = "Intro");
            tutorial.GetAllTutorialStages().Add(Make<TutorialStage>(s => s.StagePrefab = Prefab("Intro0").transform));
            TutorialsManager.GetAllTutorials().Add(tutorial);
            advAction look = Level.Action("Look"), open = Level.Action("Open"), light = Level.Action("Light");
            advActionMB lookSpot = Level.Spot(look, -5f), openSpot = Level.Spot(open, 0f), lightSpot = Level.Spot(light, 5f);
            openSpot.ManualExecute = lightSpot.ManualExecute = true;
            Interaction(lookSpot,
                Make<advActionBeginTutorial>(n => n.tutorialName = "Intro"),
                Make<advActionExecuteAction>(n => n.action = openSpot),
                Make<advActionRunSequence>(n => n.sequence = Seq(Make<SequenceEvent_ExecuteActionInCurrentScene>(s => s.ActionToExecute = lightSpot))));
            Level.Load("Hall", lookSpot, openSpot, lightSpot);

            Level.Click(lookSpot);
            StandIn.Frame(3);

            Assert.True(TutorialsManager.GetInstance().IsTutorialStarted("Intro"));
            Assert.True(open.GetExecuted());
            Assert.True(light.GetExecuted());
        }

        [Fact]
        public void TheChangeSceneNodeTakesThePlayerToTheLevelItsActionMovesTo()
        {
            // advActionMoveToDefault with bZoom false follows the spot action's MoveToSceneName.
            // Within 2 s Yard is current and Hall is unloaded.
            GameHost.Boot();
            advAction toYard = Level.Action("ToYard"); toYard.MoveToSceneName = "Yard";
            advActionMB door = Level.Spot(toYard, 0f);
            Interaction(door, Make<advActionMoveToDefault>(n => n.bZoom = false));
            AddLevel("Yard");
            Level.Load("Hall", door);

            Level.Click(door);
            StandIn.Run(2f);

            Assert.Equal("Yard", GM.GetCurrentLevelName());
            Assert.False(SM.IsSceneLoaded("Hall"));
        }

        [Fact]
        public void TheCutsceneNodePlaysTheCutsceneAndEndsTheList()
        {
            // The cutscene node replaces Hall with Movie, and the node listed after it never runs,
            // so after's executed flag stays false.
            GameHost.Boot();
            advAction watch = Level.Action("Watch"), after = Level.Action("After");
            advActionMB tv = Level.Spot(watch, 0f), afterSpot = Level.Spot(after, 5f);
            afterSpot.ManualExecute = true;
            Interaction(tv, Make<advActionRunCutscene>(n => n.cutsceneName = "Movie"), Make<advActionExecuteAction>(n => n.action = afterSpot));
            AddLevel("Movie");
            Level.Load("Hall", tv, afterSpot);

            Level.Click(tv);
            StandIn.Run(2f);

            Assert.True(SM.IsSceneLoaded("Movie"));
            Assert.False(SM.IsSceneLoaded("Hall"));
            Assert.False(after.GetExecuted());
        }

        // ---- effects ----

        [Fact]
        public void AnActionEffectFadesInItsSpriteAndHoldsGameplayUntilTheFadeEnds()
        {
            // fx starts inactive and is asserted active right after Level.Load, so loading the
            // level activates it. At 0.25 s the fade is partway (alpha between 0.2 and 0.8),
            // gameplay is locked and DoorClosed is hidden. By 0.75 s the sprite is opaque,
            // DoorClosed is shown again, and both locks are released.
            GameHost.Boot();
            advAction open = Level.Action("OpenDoor");
            advActionMB door = Level.Spot(open, 0f);
            var fx = new GameObject("OpenDoor"); fx.SetActive(false);
            tk2dSprite sprite = fx.AddComponent<tk2dSprite>();
            fx.AddComponent<advEffect_Fade>();
            GameObject closed = Level.Obj("DoorClosed", 3f);
            fx.AddComponent<advActionEffect>().HideObjects.Add(closed);
            Level.Load("Hall", door, fx, closed);
            Assert.True(fx.activeSelf);

            Level.Click(door);
            StandIn.Run(0.25f);
            Assert.True(GM.LockGameplay);
            Assert.False(closed.activeSelf);
            Assert.InRange(sprite.color.a, 0.2f, 0.8f);
            StandIn.Run(0.5f);

            Assert.Equal(1f, sprite.color.a);
            Assert.True(closed.activeSelf);
            Assert.False(GM.LockGameplay);
            Assert.False(advActionsManager.GetInstance().LockActionsExecute);
        }

        [Fact]
        public void AFadeShownOnEnableHoldsItsStartColourForTheDelayThenRecoloursItselfAndItsChildren()
        {
            // The fade starts on enable, recolours fully rather than only alpha, includes children
            // and waits 0.5 s. At 0.4 s the child still holds StartColor. By 1.2 s both sprites
            // reach EndColor, and OnEffectEnd has fired exactly once.
            GameHost.Boot();
            var go = new GameObject("Glow"); go.SetActive(false);
            tk2dSprite sprite = go.AddComponent<tk2dSprite>();
            tk2dSprite child = Go("Child", go.transform).AddComponent<tk2dSprite>();
            var fade = go.AddComponent<advEffect_Fade>();
            fade.StartOnEnable = true; fade.AffectOnlyAlpha = false; fade.IncludeChildObjects = true; fade.Delay = 0.5f;
            fade.StartColor = new Color(1, 0, 0, 0); fade.EndColor = new Color(0, 0, 1, 1);
            int ended = 0;
            fade.OnEffectEnd += () => ended++;

            go.SetActive(true);
            StandIn.Run(0.4f);
            Assert.Equal(fade.StartColor, child.color);
            StandIn.Run(0.8f);

            Assert.Equal(fade.EndColor, sprite.color);
            Assert.Equal(fade.EndColor, child.color);
            Assert.Equal(1, ended);
        }

        [Fact]
        public void AnEffectCutShortByLeavingTheLevelReleasesTheLocks()
        {
            // A 5 s fade keeps gameplay locked right after the click. Starting Yard with the
            // fourth argument true cuts it short. Three frames later both locks are released and
            // the action still counts as executed.
            GameHost.Boot();
            advAction open = Level.Action("OpenDoor");
            advActionMB door = Level.Spot(open, 0f);
            var fx = new GameObject("OpenDoor"); fx.SetActive(false);
            fx.AddComponent<tk2dSprite>();
            fx.AddComponent<advEffect_Fade>().FadeTime = 5f;
            fx.AddComponent<advActionEffect>();
            AddLevel("Yard");
            Level.Load("Hall", door, fx);
            Level.Click(door);
            Assert.True(GM.LockGameplay);

            GM.StartLevel("Yard", false, false, true);
            StandIn.Frame(3);

            Assert.Equal("Yard", GM.GetCurrentLevelName());
            Assert.False(GM.LockGameplay);
            Assert.False(advActionsManager.GetInstance().LockActionsExecute);
            Assert.True(open.IsExecuted());
        }

        [Fact]
        public void ASwitchEffectSetToOnPlaysOnlyWhenTheSwitchTurnsOnAndLetsTheGameGoOtherwise()
        {
            // A repeatable switch toggles on each click, so clicks 0 and 2 turn it on and click 1
            // turns it off. Alpha is reset to 0.5 before every click. With SwitchCheck On, only
            // clicks 0 and 2 change alpha and leave the action executed, and gameplay is unlocked
            // after each click.
            GameHost.Boot();
            advAction lamp = Level.Action("Lamp"); lamp.IsOnce = false; lamp.IsSwitch = true;
            advActionMB spot = Level.Spot(lamp, 0f);
            var fx = new GameObject("Lamp"); fx.SetActive(false);
            tk2dSprite sprite = fx.AddComponent<tk2dSprite>();
            fx.AddComponent<advEffect_Fade>();
            fx.AddComponent<advActionEffect>().SwitchCheck = advActionEffectBase.SwitchCheckStates.On;
            Level.Load("Hall", spot, fx);
            for (int click = 0; click < 3; click++)
            {
                sprite.color = new Color(1, 1, 1, 0.5f);
                Level.Click(spot);
                StandIn.Run(0.25f);
                Assert.Equal(click != 1, sprite.color.a != 0.5f);
                StandIn.Run(1f);
                Assert.Equal(click != 1, lamp.GetExecuted());
                Assert.False(GM.LockGameplay);
            }
        }

        // ---- tutorial buttons and the level button ----

        [Fact]
        public void TutorialPanelShowsItsTextPrevGoesBackAStageAndSkipEndsTheTutorialForGood()
        {
            // Stage 0 shows First, with Next at x 0. Stage 1 shows Second, with Prev at -2 and
            // Skip at 2. Next moves to stage 1, and SetText must leave the label showing Tut_Help.
            // Prev returns to stage 0. Next followed by Skip then ends Help for good: no tutorial
            // runs, Help is recorded as ended, and Second's clone is destroyed.
            GameHost.Boot();
            GameObject first = Prefab("First"), second = Prefab("Second");
            Button<Tutorial_ButtonNext>("Next", first.transform, 0f);
            Button<Tutorial_ButtonPrev>("Prev", second.transform, -2f);
            Button<Tutorial_ButtonSkip>("Skip", second.transform, 2f);
            GameObject text = Go("Text", second.transform);
            text.AddComponent<UILabel>(); text.AddComponent<I2.Loc.Localize>();
            second.AddComponent<TutorialPanel>().textObject = text;
            var tutorial = Make<Tutorial>(t => t.TutorialName = "Help");
            tutorial.GetAllTutorialStages().Add(Make<TutorialStage>(s => s.StagePrefab = first.transform));
            tutorial.GetAllTutorialStages().Add(Make<TutorialStage>(s => s.StagePrefab = second.transform));
            TutorialsManager.GetAllTutorials().Add(tutorial);
            GameHost.LoadScene("Hud", () => new[] { UICam() });
            TutorialsManager tutorials = TutorialsManager.GetInstance();
            tutorials.TutorialStart("Help");
            StandIn.Frame();

            ClickAt(0f);
            Assert.Equal(1, tutorials.TutorialCurrentStage());
            GameObject.Find("Second(Clone)").GetComponent<TutorialPanel>().SetText("Tut_Help");
            Assert.Equal("Tut_Help", GameObject.Find("Second(Clone)/Text").GetComponent<UILabel>().text);
            ClickAt(-2f);
            Assert.Equal(0, tutorials.TutorialCurrentStage());
            ClickAt(0f);
            ClickAt(2f);

            Assert.False(tutorials.IsTutorialStarted());
            Assert.True(tutorials.IsTutorialEnded("Help"));
            Assert.Null(GameObject.Find("Second(Clone)"));
        }

        [Fact]
        public void StartLevelButtonLeavesSingleLevelModeAndStartsItsLevel()
        {
            // With IsSingleLevelMode set, clicking the level button must clear that mode, start
            // Yard and unload Menu within 2 s.
            GameHost.Boot();
            AddLevel("Yard");
            GM.IsSingleLevelMode = true;
            GameHost.LoadScene("Menu", () => new[] { UICam(), Button<Button_StartLevel>("Play", null, 0f).gameObject });
            // SceneName is set after Menu is loaded but before the click reads it.
            Object.FindObjectOfType<Button_StartLevel>().SceneName = "Yard";

            ClickAt(0f);
            StandIn.Run(2f);

            Assert.False(GM.IsSingleLevelMode);
            Assert.Equal("Yard", GM.GetCurrentLevelName());
            Assert.False(SM.IsSceneLoaded("Menu"));
        }

        // ---- sequence steps ----

        [Fact]
        public void SequenceLoadsAZoomOverTheLevelAndClosesItAgain()
        {
            // Hall_Zoom is loaded as a zoom over Hall. At 1 s it is current and Hall is paused.
            // The 1.5 s pause and CloseZoom then finish by 2 s, unloading the zoom and unpausing
            // Hall.
            GameHost.Boot();
            AddLevel("Hall"); AddLevel("Hall_Zoom");
            GM.StartLevel("Hall", false);
            StandIn.Frame(2);
            RootObject hall = SM.GetLoadedScene("Hall");
            bool complete = false;
            Run(SequenceEvent_LoadLevel.Create("Hall_Zoom", true, false), Make<SequenceEvent_Pause>(p => p.pauseTime = 1.5f),
                Make<SequenceEvent_CloseZoom>(c => c.levelName = "Hall_Zoom")).OnComplete += s => complete = true;

            StandIn.Run(1f);
            Assert.Equal("Hall_Zoom", GM.GetCurrentLevelName());
            Assert.True(hall.bPaused);
            StandIn.Run(1f);

            Assert.True(complete);
            Assert.False(SM.IsSceneLoaded("Hall_Zoom"));
            Assert.Equal("Hall", GM.GetCurrentLevelName());
            Assert.False(hall.bPaused);
        }

        [Fact]
        public void SequenceWaitsForItsLevelToStartThenShowsThatLevelsMenu()
        {
            // The menu step must run only once Yard has started. It loads YardMenu and registers
            // it as the level menu for the current level, Yard.
            GameHost.Boot();
            AddLevel("Yard"); AddLevel("YardMenu");
            Run(SequenceEvent_RunLevel.Create("Yard", false, false, true), Make<SequenceEvent_ShowGameplayMenu>(m => m.MenuSceneName = "YardMenu"));

            StandIn.Run(1f);

            Assert.Equal("Yard", GM.GetCurrentLevelName());
            Assert.True(SM.IsSceneLoaded("YardMenu"));
            Assert.Equal("YardMenu", advGameplayMenuManager.Instance.GetLevelMenu(GM.GetCurrentLevel()));
        }

        [Fact]
        public void TutorialPanelStepCyclesTheHintVariantsAndAnEmptyOneShowsNothing()
        {
            // An empty TextID completes the step within three frames and creates no
            // advTutorialPanel. With TextID Hint and count 2, three runs show Hint_0, Hint_1,
            // Hint_0, so the suffix advances on each run and wraps at count.
            GameHost.Boot();
            AddLevel("Hall");
            GM.StartLevel("Hall", false);
            StandIn.Frame(2);
            bool complete = false;
            Run(Make<SequenceEvent_ShowTutorialPanel>(t => t.TextID = "")).OnComplete += s => complete = true;
            StandIn.Frame(3);
            Assert.True(complete);
            Assert.Null(Object.FindObjectOfType<advTutorialPanel>());

            var shown = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                Run(Make<SequenceEvent_ShowTutorialPanel>(t => { t.TextID = "Hint"; t.count = 2; }));
                StandIn.Frame(3);
                shown.Add(Object.FindObjectOfType<advTutorialPanel>().text);
            }

            Assert.Equal(new[] { "Hint_0", "Hint_1", "Hint_0" }, shown);
        }

        [Fact]
        public void ItemPanelStepsShowTheItemFlyItInHoldItFlyItBackAndClose()
        {
            // Key is added to the inventory catalogue and given to the player, and the inactive
            // bar is laid out for 100×100 items. The FlyIn prefab's parent is loaded with the
            // level. At 0.5 s the panel scene is loaded, an item visual sits under ItemPlace, the
            // fly-in clone exists and the sequence is still running. By 1.5 s, after the 1 s
            // stand, the fly-out clone exists, the panel is unloaded and OnComplete has fired.
            GameHost.Boot();
            advInventoryItem key = Make<advInventoryItem>(i => { i.Name = "Key"; i.TotalCount = 1; i.ItemPrefab = new GameObject("KeyIcon").transform; });
            Level.Catalogue(advInventoryManager.GetInstance(), "SerializedItems", new[] { key });
            advInventoryManager.AddPlayerItem(key);
            var barGo = new GameObject("Inventory"); barGo.SetActive(false);
            advInventoryVisual bar = barGo.AddComponent<advInventoryVisual>();
            bar.Inventory = advInventoryManager.GetInstance();
            bar.ItemSize = new Vector2(100, 100); bar.DistanceBetweenItems = 20; bar.NumberOfVisibleItems = 5;
            gzEffect flyIn = Prefab<gzEffect>("FlyIn"), flyOut = Prefab<gzEffect>("FlyOut");
            Transform place = null;
            GameHost.AddScene("ItemAddPanel", () =>
            {
                // The panel object stays inactive until ItemPlace and both effect prefabs are
                // assigned, so anything that runs on enable already sees them set.
                var go = new GameObject("ItemAddPanel"); go.SetActive(false);
                place = Go("ItemPlace", go.transform).transform;
                var panel = go.AddComponent<advInventoryItemAddPanel>();
                panel.ItemPlace = place; panel.ItemEffectToPanelPrefab = flyIn; panel.ItemEffectFromPanelPrefab = flyOut;
                go.SetActive(true);
                return new[] { go };
            });
            Level.Load("Hall", barGo, flyIn.transform.parent.gameObject);
            bool complete = false;
            Run(Make<SequenceEvent_ItemAddPanel_Show>(s => { s.SceneName = "ItemAddPanel"; s.ItemName = "Key"; }),
                Make<SequenceEvent_ItemAddPanel_MoveToPanel>(s => s.ItemName = "Key"),
                Make<SequenceEvent_ItemAddPanel_Stand>(s => s.StandTime = 1f),
                Make<SequenceEvent_ItemAddPanel_MoveFromPanel>(s => s.ItemName = "Key"),
                Make<SequenceEvent_ItemAddPanel_Close>(s => { })).OnComplete += s => complete = true;

            StandIn.Run(0.5f);
            Assert.True(SM.IsSceneLoaded("ItemAddPanel"));
            Assert.NotNull(place.GetComponentInChildren<advInventoryItemVisual>());
            Assert.NotNull(GameObject.Find("FlyIn(Clone)"));
            Assert.False(complete);
            StandIn.Run(1f);

            Assert.True(complete);
            Assert.NotNull(GameObject.Find("FlyOut(Clone)"));
            Assert.False(SM.IsSceneLoaded("ItemAddPanel"));
        }

        // ---- zoomable content ----

        [Fact]
        public void AZoomParentRecentresOnShowAndOnlyZoomsAndMovesWhileShown()
        {
            // Activating the object resets its local position to (640, 360, 0) and its scale to
            // one, and enables the disabled ZoomableScreen and MovableScreen. Deactivating it
            // disables both components again.
            GameHost.Boot();
            var go = new GameObject("Zoomed"); go.SetActive(false);
            go.transform.localPosition = new Vector3(5, 5, 0); go.transform.localScale = new Vector3(2, 2, 2);
            ZoomableScreen zoom = go.AddComponent<ZoomableScreen>();
            MovableScreen move = go.AddComponent<MovableScreen>();
            go.AddComponent<ZoomParent>();
            zoom.enabled = move.enabled = false;

            go.SetActive(true);
            Assert.Equal(new Vector3(640f, 360f, 0f), go.transform.localPosition);
            Assert.Equal(Vector3.one, go.transform.localScale);
            Assert.True(zoom.enabled && move.enabled);
            go.SetActive(false);

            Assert.False(zoom.enabled || move.enabled);
        }
    }
}
