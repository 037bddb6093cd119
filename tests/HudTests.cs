/*
 * Drives HUD, menu, pause, loading and puzzle components as xunit facts. Every fact starts with
 * GameHost.Boot(), builds scenes or bare objects in code, advances time or input with StandIn, and
 * asserts on visible state, pause state, profile variables and values saved per level. The
 * internal helpers build cameras, clickable components, levels and tutorials; Late creates a
 * component on an inactive object and activates it only after its fields are set. Graph is the
 * live action dictionary, which facts edit before touching the map or menu singletons.
 */
using System.Collections.Generic;
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;
using ZENNOTO;
using static Game.Tests.HiddenObjectTests;

namespace Game.Tests
{
    public class HudTests
    {
        /// <summary>
        /// Builds an orthographic camera carrying UICamera and returns the Camera itself, so facts
        /// can move it or project points through it.
        /// </summary>
        internal static Camera UICam()
        {
            Camera cam = Obj<Camera>("UI Camera");
            cam.orthographic = true;
            cam.gameObject.AddComponent<UICamera>();
            return cam;
        }

        /// <summary>
        /// Constrained only to Component, so any behaviour (a checkbox, a letter, a back button)
        /// can be made clickable. Without x and y it stands at (4, -3, 0) with a unit BoxCollider
        /// as its hit target.
        /// </summary>
        internal static T Button<T>(string name, Transform parent = null, float x = 4, float y = -3) where T : Component
        {
            GameObject go = Go(name, parent, new Vector3(x, y, 0));
            go.AddComponent<BoxCollider>().size = Vector3.one;
            go.AddComponent<UIButton>();
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Projects the component's world position through the UI camera to screen pixels, clicks
        /// there and advances two frames before the caller asserts.
        /// </summary>
        internal static void Press(Component button)
        {
            Vector3 p = Object.FindObjectOfType<UICamera>().GetComponent<Camera>().WorldToScreenPoint(button.transform.position);
            StandIn.Click(new Vector2(p.x, p.y));
            StandIn.Frame(2);
        }

        /// <summary>
        /// Registers the builder under the level name, loads it through the scene manager and
        /// advances two frames so the level is in place on return.
        /// </summary>
        internal static void LoadLevel(string name, System.Func<GameObject[]> build)
        {
            GameHost.AddScene(name, () => build());
            PRIRATIX.SceneManager.Instance.LoadLevel(name);
            StandIn.Frame(2);
        }

        // A component on an object that wakes only once its fields are set, as a scene's objects do.
        internal static T Late<T>(string name, System.Action<T> set, Transform parent = null) where T : Component
        {
            // The component is added while the object is inactive, then the setter fills it, then
            // activation lets it wake. If set throws, the object is left inactive and the
            // component never wakes.
            GameObject go = Go(name, parent);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            set(c);
            go.SetActive(true);
            return c;
        }

        /// <summary>
        /// A disabled half-second tween to x = 1, so it moves only once something enables it. The
        /// intro fact reads localPosition.x reaching 1 as proof that the menu slid in.
        /// </summary>
        static TweenPosition Slide(string name, Transform parent)
        {
            var t = Obj<TweenPosition>(name, parent);
            t.to = new Vector3(1, 0, 0); t.duration = 0.5f; t.enabled = false;
            return t;
        }

        /// <summary>
        /// Live action graph keyed by level name; assigning an entry replaces that level's actions.
        /// </summary>
        static Dictionary<string, List<advAction>> Graph => advActionsManager.GetInstance().Actions;

        [Fact]
        public void AnActsIntroPausesTheGameUntilItsActionEndsThenTheMenuFadesIn()
        {
            GameHost.Boot();
            advActionMB intro = null;
            boGameplayMenu menu = null;
            GameHost.AddScene("AdventureMenu", () =>
            {
                menu = Obj<boGameplayMenu>("Menu");
                menu.LeftTween = Slide("Left", menu.transform);
                return new[] { menu.gameObject };
            });
            // The level holds the intro action and a boActBegin for act 2 that points at it. Late
            // makes sure both fields are set before the component wakes.
            LoadLevel("Gate_Start", () =>
            {
                intro = ActionMB("ActIntro", Action("ActIntro", "Gate_Start"));
                var act = Late<boActBegin>("Act", b => { b.Act = 2; b.ActAnimationAction = intro; });
                return Level(intro.gameObject, act.gameObject);
            });
            // Two frames in, the game is paused, the achievements checker reports act 2 and the
            // gameplay menu is loaded as an Interface scene.
            StandIn.Frame(2);
            Assert.True(gzApplication.IsPaused);
            Assert.Equal(2, boAchievementsChecker.Instance.CurrentAct);
            Assert.Equal(RootObject.SceneType.Interface, PRIRATIX.SceneManager.GetLoadedScene("AdventureMenu").sceneType);

            // Running the intro action lifts the pause within 1 s, removes boActBegin and lets the
            // 0.5 s slide reach x = 1, checked to three decimals.
            intro.Execute();
            StandIn.Run(1f);
            Assert.False(gzApplication.IsPaused);
            Assert.Null(Object.FindObjectOfType<boActBegin>());
            Assert.Equal(1f, menu.LeftTween.transform.localPosition.x, 3);
        }

        [Fact]
        public void HiddenBackZonesAreClickedByTheBackButtonAndHintedWhereTheyStood()
        {
            GameHost.Boot();
            // The zone gets a cursor named Back. Once the level loads, the zone is expected to sit
            // at y 99999, while the hint arrow still lands on its placed position (-2, -1, 0).
            var back = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            back.Name = "Back";
            advAction toStart = Action("ToStart", "Gate_Gate", "Gate_Start");
            Graph["Gate_Gate"] = new List<advAction> { toStart };
            Graph["Gate_Start"] = new List<advAction> { Action("ToGate", "Gate_Start", "Gate_Gate"), Action("Dig", "Gate_Start") };
            // The map and gameplay menu singletons must exist before the level and the HUD load.
            Assert.NotNull(advMap.Instance);
            Assert.NotNull(advGameplayMenuManager.Instance);
            advActionMB zone = null;
            LoadLevel("Gate_Gate", () =>
            {
                zone = ActionMB("ToStart", toStart, null, false, new Vector3(-2, -1, 0));
                zone.GetComponent<ClickableObject>().Cursor = back;
                return Level(zone.gameObject);
            });
            advHintEffect effect = null;
            boBackButton button = null;
            GameHost.LoadScene("Hud", () =>
            {
                effect = Obj<advHintEffect>("HintEffect");
                effect.EffectPrefabStage1 = Prefab<gzEffect>("Fly", effect.transform);
                effect.EffectPrefabStage2 = Prefab<gzEffect>("Glow", effect.transform);
                effect.EffectPrefabMoveBack = Prefab<gzEffect>("Arrow", effect.transform);
                button = Button<boBackButton>("Back");
                return new[] { UICam().gameObject, effect.gameObject, button.gameObject };
            });
            Assert.Equal(99999f, zone.transform.position.y);

            advMap.Instance.Hint();
            Transform arrow = null;
            // Polls up to 120 frames for the arrow clone instead of waiting a fixed time. If the
            // arrow never appears, it stays null and the position assert throws.
            for (int i = 0; i < 120 && arrow == null; i++) { StandIn.Frame(); arrow = zone.transform.Find("Arrow(Clone)"); }
            Assert.Equal(new Vector3(-2, -1, 0), arrow.position);

            Assert.False(toStart.GetExecuted());
            // The back button runs the hidden zone's action, which until then was not executed.
            Press(button);
            Assert.True(toStart.GetExecuted());
        }

        internal static void Tut(string name, int stages = 2)
        {
            // Registers a named tutorial with the given number of stages. Each stage prefab is
            // made by Prefab from the name plus its index, so a 10-stage HiddenObject tutorial
            // gets HiddenObject0 to HiddenObject9.
            var tutorial = ScriptableObject.CreateInstance<Tutorial>();
            tutorial.TutorialName = name;
            for (int i = 0; i < stages; i++)
            {
                var stage = ScriptableObject.CreateInstance<TutorialStage>();
                stage.StagePrefab = Prefab(name + i).transform;
                tutorial.GetAllTutorialStages().Add(stage);
            }
            TutorialsManager.GetAllTutorials().Add(tutorial);
        }

        static boGameplayMenu Hud(System.Action<boGameplayMenu> set)
        {
            boGameplayMenu menu = null;
            // Loads AdventureMenu with a UI camera and a boGameplayMenu, and runs set inside the
            // builder before the objects are returned. The menu returned to the caller is non-null
            // only if LoadScene runs the builder before it returns.
            GameHost.LoadScene("AdventureMenu", () =>
            {
                menu = Obj<boGameplayMenu>("Menu");
                set(menu);
                return new[] { UICam().gameObject, menu.gameObject };
            });
            return menu;
        }

        [Fact]
        public void TakingTheDollSavesItAndSwapsInTheDollHintButtonAfterItsEffect()
        {
            GameHost.Boot();
            advActionMB doll = null;
            LoadLevel("Gate_Doll", () =>
            {
                // The level holds the TakeDoll zone at (1, 1) and a boGateDollZoom bound to it.
                doll = ActionMB("TakeDoll", Action("TakeDoll", "Gate_Doll"), null, false, new Vector3(1, 1, 0));
                return Level(doll.gameObject, Late<boGateDollZoom>("Zoom", z => z.TakeDollAction = doll).gameObject);
            });
            // The menu gets the simple hint button (shown), the doll hint button (hidden) and a
            // doll-find effect prefab.
            boGameplayMenu menu = Hud(m =>
            {
                m.HintButtonSimple = Go("HintSimple", m.transform);
                m.HintButtonDoll = Button<advHintButton>("HintDoll", m.transform).gameObject;
                m.DollFindEffectPrefab = Prefab<gzEffect>("DollFx", m.transform);
            });
            Assert.True(menu.HintButtonSimple.activeSelf);
            Assert.False(menu.HintButtonDoll.activeSelf);

            // Taking the doll saves the _DollFinded_ global at once. After three frames the two
            // hint buttons have swapped and no DollFx clone is left under the menu.
            ClickOn(doll);
            Assert.True(Profile.LoadGlobalVar<bool>("_DollFinded_"));
            StandIn.Frame(3);
            Assert.False(menu.HintButtonSimple.activeSelf);
            Assert.True(menu.HintButtonDoll.activeSelf);
            Assert.Null(menu.transform.Find("DollFx(Clone)"));
        }

        [Fact]
        public void FindingTheMapShowsTheMapButtonAndStartsTheMapTutorial()
        {
            GameHost.Boot();
            // Two-stage Map tutorial, which finding the map should start.
            Tut("Map");
            advActionMB found = null;
            LoadLevel("Sisters_Corridor_02", () =>
            {
                found = ActionMB("MapFound", Action("MapFound", "Sisters_Corridor_02"));
                return Level(found.gameObject, Late<SistersCorridor02>("Corridor", c => c.MapFoundAction = found).gameObject);
            });
            boGameplayMenu menu = Hud(m => m.MapButton = Go("MapButton", m.transform));
            Assert.False(menu.MapButton.activeSelf);

            // Executing MapFound sets the MapFounded global, shows the map button and starts the
            // Map tutorial within two frames.
            found.Execute();
            StandIn.Frame(2);
            Assert.True(Profile.LoadGlobalVar<bool>("MapFounded"));
            Assert.True(menu.MapButton.activeSelf);
            Assert.True(TutorialsManager.GetInstance().IsTutorialStarted("Map"));
        }

        static GameObject MainMenu(System.Func<GameObject[]> more)
        {
            // The MainMenu component is added after the objects from more when more is given, or
            // stands alone when more is null.
            GameHost.LoadScene("MainMenu", () =>
            {
                var menu = Obj<MainMenu>("MainMenu");
                return more == null ? new[] { menu.gameObject } : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(more(), menu.gameObject));
            });
            return null;
        }

        [Fact]
        public void ThePlayerPanelShowsInTheMainMenuOnceThereIsMoreThanOneProfile()
        {
            GameHost.Boot();
            GameObject player = null;
            MainMenu(() => new[] { player = Obj<boPlayer>("Player").gameObject });
            // With a single profile, the player panel stays hidden.
            Assert.False(player.activeSelf);
            // The menu is unloaded so it can be rebuilt after a second profile exists.
            PRIRATIX.SceneManager.Instance.UnloadScene("MainMenu", true);
            StandIn.Frame(2);

            // CreateProfile returns true for the new profile; the rebuilt menu then shows the
            // player panel.
            Assert.True(Profile.CreateProfile("Second"));
            MainMenu(() => new[] { player = Obj<boPlayer>("Player").gameObject });
            Assert.True(player.activeSelf);
        }

        [Fact]
        public void MenuAnimationsWaitForTheLoadingZoomAndBonusContentOpensWithTheMainGameFinished()
        {
            GameHost.Boot();
            // FinishMainGame is already executed, so the bonus content shows as opened from the
            // start.
            advAction finish = Action("FinishMainGame", "Mothers_Table");
            finish.SetExecuted(true);
            Graph["Mothers_Table"] = new List<advAction> { finish };
            boMainMenu menu = null;
            GameHost.LoadScene("MainMenu", () =>
            {
                menu = Obj<boMainMenu>("Menu");
                menu.Animations = Go("Animations", menu.transform);
                menu.BonusContentOpened = Go("BonusOpened", menu.transform);
                menu.BonusContentClosed = Go("BonusClosed", menu.transform);
                return new[] { menu.gameObject };
            });
            // The loading zoom has a fixed 1 s duration. While it stays loaded, the menu's
            // animations object remains off.
            GameHost.LoadScene("Main_Loading", () => new[] { Late<boMainLoadingZoom>("Zoom", z => { z.FixedDuration = true; z.Duration = 1f; }).gameObject });
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Main_Loading"));
            Assert.False(menu.Animations.activeSelf);
            Assert.True(menu.BonusContentOpened.activeSelf);
            Assert.False(menu.BonusContentClosed.activeSelf);

            // 1.2 s passes the 1 s duration: the zoom scene unloads and the menu animations switch
            // on.
            StandIn.Run(1.2f);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Main_Loading"));
            Assert.True(menu.Animations.activeSelf);
        }

        [Fact]
        public void TheBadOmenButtonOpensTheBonusChapterOnlyAfterTheMainGame()
        {
            GameHost.Boot();
            advAction finish = Action("FinishMainGame", "Mothers_Table");
            // FinishMainGame starts unexecuted, so the bonus chapter is locked.
            Graph["Mothers_Table"] = new List<advAction> { finish };
            GameHost.AddScene("Bonus_TF2", () => new[] { Go("bonus") });
            GameHost.AddScene("BonusConten_NotAvaible", () => new[] { Go("not yet") });
            boBadOmenTwo button = null;
            GameHost.LoadScene("Bonus", () => new[] { UICam().gameObject, (button = Button<boBadOmenTwo>("BadOmen")).gameObject });

            // Before the main game is finished, the button loads the not-available scene and not
            // Bonus_TF2. After finish is marked executed, the same button loads Bonus_TF2.
            Press(button);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("BonusConten_NotAvaible"));
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Bonus_TF2"));
            finish.SetExecuted(true);
            Press(button);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Bonus_TF2"));
        }

        [Fact]
        public void LosingFocusOpensThePausePanelWhichANestedPauseClosesAndPausesAreCounted()
        {
            GameHost.Boot();
            // The global pause panel is switched on and taken from the scene named Pause. Both
            // panels built below have SetPause set.
            gzApplication.Params.IsGlobalPausePanel = true;
            gzApplication.Params.GlobalPauseSceneName = "Pause";
            GameHost.AddScene("Pause", () => new[] { Late<gzPanel>("PausePanel", p => p.SetPause = true).gameObject });
            GameHost.AddScene("Options", () => new[] { Late<gzPanel>("OptionsPanel", p => p.SetPause = true).gameObject });
            Assert.False(advAutoPlay.Instance.IsEnabled); // the game's singletons are up (autoplay off) from its start
            StandIn.Frame(2);

            // Sending OnApplicationFocus false to the application object, as Unity does on focus
            // loss, loads Pause, pauses the game and sets timeScale to 0. Sending true restores
            // timeScale to 1.
            gzApplication.Instance.gameObject.SendMessage("OnApplicationFocus", false);
            StandIn.Frame(3);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Pause"));
            Assert.True(gzApplication.IsPaused);
            Assert.Equal(0f, Time.timeScale);
            gzApplication.Instance.gameObject.SendMessage("OnApplicationFocus", true);
            StandIn.Frame(2);
            Assert.Equal(1f, Time.timeScale);

            // Opening Options, itself a pausing panel, unloads Pause while the game stays paused.
            // Unloading Options lifts the pause, so pauses are counted per open panel.
            PRIRATIX.SceneManager.Instance.LoadPanel("Options");
            StandIn.Run(2f);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Pause"));
            Assert.True(gzApplication.IsPaused);
            PRIRATIX.SceneManager.Instance.UnloadScene("Options", true);
            StandIn.Frame(3);
            Assert.False(gzApplication.IsPaused);
        }

        [Fact]
        public void TheLoadingBarFollowsTheLoadingProgress()
        {
            GameHost.Boot();
            GameHost.AddScene("Splash", () => new[] { Go("splash") });
            var bar = Go("Bar");
            bar.AddComponent<UISprite>();
            bar.AddComponent<ShowProgressComponent>();
            bar.AddComponent<ProgressNGUI>();
            StandIn.Frame();
            // Before any loading step, the bar's sprite fill is 0.
            Assert.Equal(0f, bar.GetComponent<UISprite>().fillAmount);

            // A preload step whose settings Parse reads from the element's attributes. It is added
            // to the loading manager and started with NextStepReady.
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<LoadingPreloadScene panel_name='Splash' wait_load='1' progress='1'/>");
            var step = new LoadingPreloadScene();
            step.Parse(doc.DocumentElement);
            LoadingManager.Instance.AddLoader(step);
            LoadingManager.Instance.NextStepReady();
            // Within 0.5 s, the progress reported by the step brings the sprite fill to 1.
            StandIn.Run(0.5f);
            Assert.Equal(1f, bar.GetComponent<UISprite>().fillAmount);
        }

        [Fact]
        public void ABackZonesCheckboxKeepsZonesInPlaceOnceTickedAndSavesTheChoice()
        {
            GameHost.Boot();
            var back = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            back.Name = "Back";
            Assert.NotNull(advGameplayMenuManager.Instance);
            advActionMB zone = null;
            LoadLevel("Gate_Gate", () =>
            {
                zone = ActionMB("ToStart", Action("ToStart", "Gate_Gate", "Gate_Start"), null, false, new Vector3(-2, -1, 0));
                zone.GetComponent<ClickableObject>().Cursor = back;
                return Level(zone.gameObject);
            });
            boCheckboxBackZoneDisabler box = null;
            GameHost.LoadScene("Options", () =>
            {
                box = Button<boCheckboxBackZoneDisabler>("Zones", null, 0, 2);
                box.gameObject.AddComponent<UIToggle>();
                return new[] { UICam().gameObject, box.gameObject, Button<boBackButton>("Back").gameObject };
            });
            // The toggle starts unticked, and the back zone is sitting at y 99999.
            Assert.False(box.GetComponent<UIToggle>().value);
            Assert.Equal(99999f, zone.transform.position.y);

            // Ticking the box puts the zone back at its placed y of -1 and saves
            // backzonedisabler_check as true.
            Press(box);
            Assert.Equal(-1f, zone.transform.position.y);
            Assert.True(Profile.LoadGlobalVar<bool>("backzonedisabler_check", true));
        }

        [Fact]
        public void AVideoSwitchesTheInventoryEffectOffWhileItIsOn()
        {
            GameHost.Boot();
            GameObject glint = null;
            // The glint is created inside the setter, so the captured local and objToDisable refer
            // to the same object.
            GameHost.LoadScene("AdventureMenu", () => new[] { Late<InventoryEffect>("Inventory", e => e.objToDisable = glint = Go("Glint", e.transform)).gameObject });
            // Loading a scene that holds a Video turns the glint off; unloading that scene turns
            // it back on.
            GameHost.LoadScene("Cutscene", () => new[] { Obj<Video>("Video").gameObject });
            Assert.False(glint.activeSelf);

            PRIRATIX.SceneManager.Instance.UnloadScene("Cutscene", true);
            StandIn.Frame(2);
            Assert.True(glint.activeSelf);
        }

        [Fact]
        public void TheDockingPanesArrowFlipsAsThePaneOpensAndCloses()
        {
            GameHost.Boot();
            Transform arrow = null;
            GameHost.AddScene("AdventureMenu", () =>
            {
                var pane = Obj<advDockingPane>("Pane");
                arrow = Obj<advDockingPaneArrow>("Arrow", pane.transform).transform;
                return new[] { pane.gameObject };
            });
            // The pane and its arrow come in with AdventureMenu, shown through the menu manager
            // and given two frames to load.
            advGameplayMenuManager.Instance.ShowGameplayMenu("AdventureMenu");
            StandIn.Frame(2);

            // Opening the pane turns the arrow to 180° about x straight away, and closing it
            // returns the arrow to identity; both checks allow 0.1°.
            advGameplayMenuManager.Instance.OpenDockingPane(5f);
            Assert.InRange(Quaternion.Angle(arrow.localRotation, Quaternion.Euler(180, 0, 0)), 0f, 0.1f);
            advGameplayMenuManager.Instance.CloseDockingPane();
            Assert.InRange(Quaternion.Angle(arrow.localRotation, Quaternion.identity), 0f, 0.1f);
        }

        [Fact]
        public void ATapUnderAMenuZoneDoesNotReachTheLevel()
        {
            GameHost.Boot();
            // The spot is created before the level loads and is handed to the level builder as its
            // only object.
            advActionMB spot = ActionMB("OpenDoor", Action("OpenDoor", "Gate_Gate"), null, false);
            LoadLevel("Gate_Gate", () => Level(spot.gameObject));
            GameObject zone = null;
            GameHost.LoadScene("AdventureMenu", () => new[] { (zone = Obj<advMenuZone>("Zone", null, default, true).gameObject) });

            Camera.main.transform.position = new Vector3(0, 0, -10); // stands back from the scene plane
            // While the menu zone is active, the click does not execute the door action. After the
            // zone is deactivated, the same click goes through.
            ClickOn(spot);
            Assert.False(spot.Action.GetExecuted());
            zone.SetActive(false);
            ClickOn(spot);
            Assert.True(spot.Action.GetExecuted());
        }

        [Fact]
        public void TheInventoryOfTheScreensShapeIsShown()
        {
            GameHost.Boot();
            // Late fills both inventory variants before the selector wakes; the selector then
            // activates the one that matches the screen's shape.
            InventorySelector selector = Late<InventorySelector>("Inventory", s => { s.InventoryWide = Go("Wide", s.transform); s.Inventory = Go("Narrow", s.transform); });
            Assert.True(selector.InventoryWide.activeSelf); // the stand-in screen is 1280x720
            Assert.False(selector.Inventory.activeSelf);
        }

        [Fact]
        public void PlayTimeIsCountedOnlyWithFocusAndWithoutPauseAndSavedWithTheLevel()
        {
            GameHost.Boot();
            TimeCounter counter = null;
            // The level holds a TimeCounter on an object named HO.
            LoadLevel("Gate_Gate", () => Level((counter = Obj<TimeCounter>("HO")).gameObject));
            // Time counted: 1 s with focus, then 30 frames without focus (not counted), 1 s paused
            // (not counted) and 1 s running, for an expected total between 1.95 and 2.1 s.
            StandIn.Run(1f);
            GameObject app = gzApplication.Instance.gameObject;
            app.SendMessage("OnApplicationFocus", false);
            StandIn.Frame(30);
            app.SendMessage("OnApplicationFocus", true);
            gzApplication.IsPaused = true;
            StandIn.Run(1f);
            gzApplication.IsPaused = false;
            StandIn.Run(1f);

            // Unloading the level saves the counter under HO_TimeCounter_ for Gate_Gate.
            PRIRATIX.SceneManager.Instance.UnloadScene("Gate_Gate", true);
            StandIn.Frame(2);
            Assert.InRange(Saved<float>("HO_TimeCounter_", "Gate_Gate"), 1.95f, 2.1f);
        }

        [Fact]
        public void SliderButtonsStepTheSliderAndSnapToItsEnds()
        {
            GameHost.Boot();
            UISlider slider = Obj<UISlider>("Slider");
            // The step is 0.25, set through Late before the buttons component wakes.
            var buttons = Late<UISliderButton>("Buttons", b => { b.AchiveSlider = slider; b.step = 0.25f; });
            slider.value = 0.5f;
            // PressDown steps up: 0.5 becomes 0.75, and from 0.92 a step would give 1.17, so the
            // value stops at 1.
            buttons.PressDown();
            Assert.Equal(0.75f, slider.value, 4);
            slider.value = 0.92f;
            buttons.PressDown();
            Assert.Equal(1f, slider.value);
            // PressUp steps down: 1 becomes 0.75, and from 0.08 the value stops at 0 instead of
            // going to -0.17.
            buttons.PressUp();
            Assert.Equal(0.75f, slider.value, 4);
            slider.value = 0.08f;
            buttons.PressUp();
            Assert.Equal(0f, slider.value);
        }

        [Fact]
        public void TheAquariumTutorialStartsWithTheHOAdvancesOnTheHorseshoeAndAHintEndsItForGood()
        {
            GameHost.Boot();
            // A ten-stage HiddenObject tutorial for the aquarium HO to drive.
            Tut("HiddenObject", 10);
            HOScene s = LoadHOWithSceneMenu(new HOScene
            {
                Extra = (sc, ho) =>
                {
                    // The flower, the watering can and the Water and Boxsend actions are built
                    // inside the HO. The tutorial component goes under the HO's parent and is
                    // bound to the first item, horseshoe.
                    var flower = Obj<advHOItemAction>("flower", ho, new Vector3(3, -1, 0), true);
                    Late<SistersAquariumHO>("Tutorial", t =>
                    {
                        t.horseshoe = sc.Items[0]; t.flower = flower; t.wateringcan = Obj<DragableObject>("can", ho, new Vector3(-3, -2, 0), true);
                        t.flowerAction = ActionMB("Water", Action("Water", Scene), ho); t.boxsendAction = ActionMB("Boxsend", Action("Boxsend", Scene), ho);
                    }, ho.parent);
                }
            }, "horseshoe", "elefant");
            // Loading the HO starts the tutorial on stage 1.
            Assert.True(TutorialsManager.GetInstance().IsTutorialStarted("HiddenObject"));
            Assert.Equal(1, TutorialsManager.GetInstance().TutorialCurrentStage());

            // Finding the horseshoe saves stage 2 for Sisters_AquariumHO. A hint afterwards saves
            // the tutorial as ended.
            ClickOn(s.Items[0]);
            Assert.Equal(2, Saved<int>("HOTutorialStage", "Sisters_AquariumHO"));
            s.Controller.Hint();
            Assert.True(Saved<bool>("HOTutorialEnded", "Sisters_AquariumHO"));
        }

        [Fact]
        public void TheIntroLetterRunsItsActionWhenTapped()
        {
            GameHost.Boot();
            advActionMB read = ActionMB("ReadLetter", Action("ReadLetter", "Intro_Letter"));
            IntroLetter letter = null;
            // The letter is loaded with a UI camera and the ReadLetter action. Its actionTap is
            // set after loading but before the press.
            GameHost.LoadScene("Intro_Letter", () => new[] { UICam().gameObject, read.gameObject, (letter = Button<IntroLetter>("Letter")).gameObject });
            letter.actionTap = read;

            // Tapping the letter executes its action.
            Press(letter);
            Assert.True(read.Action.GetExecuted());
        }

        [Fact]
        public void TheKitchenPuzzleBlocksItselfWhenOnlyOnePieceIsLeft()
        {
            GameHost.Boot();
            advActionMB place = ActionMB("Place", Action("Place", "Sisters_Kitchen")), block = ActionMB("Block", Action("Block", "Sisters_Kitchen"));
            var puzzle = Late<Minigames.PuzzleController>("Puzzle", p =>
            {
                p.MovingObjects = new List<Minigames.MovingObject>();
                // Three pieces: Piece0 is unplaced and Piece1 and Piece2 are placed, so exactly
                // one piece is left.
                for (int i = 0; i < 3; i++)
                {
                    var piece = Obj<Minigames.PuzzlePiece>("Piece" + i, p.transform, new Vector3(i, 0, 0), true);
                    piece.isPlaced = i > 0;
                    p.MovingObjects.Add(piece);
                }
            });
            // As soon as the level loads, the hint test is expected to run Block and leave Place
            // unexecuted.
            LoadLevel("Sisters_Kitchen", () => Level(place.gameObject, block.gameObject, puzzle.gameObject,
                Late<Sisters_KitchenPuzzle_HintTest>("Hint", h => { h.PlaceAction = place; h.BlockAction = block; h.controller = puzzle; }).gameObject));
            Assert.True(block.Action.GetExecuted());
            Assert.False(place.Action.GetExecuted());
        }

        [Fact]
        public void AZoomStaysHiddenUntilItsMenuHasLoaded()
        {
            GameHost.Boot();
            GameObject Menu(string name) { var m = Obj<advMenuSelector>("menu"); m.MenuName = name; return m.gameObject; }
            GameHost.AddScene("AdventureMenu", () => new[] { Go("adventure menu") });
            GameHost.AddScene("ZoomMenu", () => new[] { Go("zoom menu") });
            GameObject zoom = null;
            var seen = new List<string>();
            // The zoom's boZoom uses the main camera. The scene-load handler is added after the
            // level is in, and records each loaded scene's name with whether the zoom was active
            // at that moment.
            GameHost.AddScene("Gate_Box", () => new[] { Menu("ZoomMenu"), (zoom = Late<boZoom>("Box", z => z.ZoomCamera = Camera.main).gameObject) });
            LoadLevel("Gate_Start", () => Level(Menu("AdventureMenu")));
            StandIn.Frame(2);
            PRIRATIX.SceneManager.OnSceneLoad += r => seen.Add(r.name + ":" + zoom.activeSelf);

            GameManager.Instance.StartLevel("Gate_Box", false, true, false);
            StandIn.Frame(3);
            // ZoomMenu loaded while the zoom was still inactive. Three frames later the zoom is
            // active, with a boZoomAnimAfterMenu on its parent.
            Assert.Contains("ZoomMenu:False", seen);
            Assert.True(zoom.activeSelf);
            Assert.NotNull(zoom.transform.parent.GetComponent<boZoomAnimAfterMenu>());
        }

        [Fact]
        public void AButtonShowsItsHoverAndPressedStatesUnderTheMouse()
        {
            GameHost.Boot();
            Camera cam = UICam();
            // The camera stands 10 units back from the origin, where the button's collider sits.
            cam.transform.position = new Vector3(0, 0, -10);
            // The button gets a collider and three state objects before it wakes.
            boButton button = Late<boButton>("Button", b =>
            {
                b.gameObject.AddComponent<BoxCollider>();
                b.NormalState = Go("Normal", b.transform); b.ActiveState = Go("Active", b.transform); b.PressedState = Go("Pressed", b.transform);
            });
            // States is a local function declared after its first use, which C# allows. It lists
            // the active state objects as the letters N, A and P.
            Assert.Equal("N", States());
            string States() => (button.NormalState.activeSelf ? "N" : "") + (button.ActiveState.activeSelf ? "A" : "") + (button.PressedState.activeSelf ? "P" : "");

            // Hovering over the origin shows Active. Pressing adds Pressed. Releasing and 0.1 s
            // leave Active. Moving the mouse away to pixel (5, 5) returns to Normal.
            StandIn.MouseMove(cam.WorldToScreenPoint(Vector3.zero)); StandIn.Frame();
            Assert.Equal("A", States());
            StandIn.MouseDown(); StandIn.Frame();
            Assert.Equal("AP", States());
            StandIn.MouseUp(); StandIn.Run(0.1f);
            Assert.Equal("A", States());
            StandIn.MouseMove(new Vector2(5, 5)); StandIn.Frame();
            Assert.Equal("N", States());
        }
    }
}
