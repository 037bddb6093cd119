/*
 * Tests of adventure actions, run through simulated clicks on a level built in code. Level builds
 * each scene with a tagged main camera, an EasyTouch object and hot spots, each an advActionMB
 * holding an advAction, and loads it through the game's SceneManager. It also turns components
 * into screen points for mouse input. Each test first calls GameHost.Boot so statics, scenes and
 * the data folder start fresh. It then builds actions with their dependencies, loads the level,
 * clicks or runs time, and checks executed flags or the order of the execute event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Adv;
using HedgehogTeam.EasyTouch;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// Builds a game level as its scene holds it: a camera, the EasyTouch object and the level's objects.
    static class Level
    {
        public static void Load(string name, params object[] objects)
        {
            _ = GameManager.Instance; // the level stack listens to SceneManager from its construction
            // The builder runs only when the scene loads: the camera and EasyTouch objects are
            // created then, while the level objects passed in already exist and are only
            // collected.
            GameHost.AddScene(name, () =>
            {
                var cam = new GameObject("Main Camera"); cam.tag = "MainCamera"; cam.AddComponent<Camera>();
                var touch = new GameObject("EasyTouch"); touch.AddComponent<EasyTouch>();
                var all = new List<GameObject> { cam, touch };
                // Each argument may be a GameObject or any Component, which is replaced by its
                // GameObject; anything else fails the cast, and a null argument throws on
                // .gameObject.
                foreach (object o in objects) all.Add((o as GameObject) ?? ((Component)o).gameObject);
                // Activating here wakes the objects that Obj built inactive, so their components
                // start with the fields the test already set.
                all.ForEach(go => go.SetActive(true));
                return all;
            });
            PRIRATIX.SceneManager.Instance.LoadLevel(name);
            // The two frames let the load finish before the caller clicks or asserts.
            StandIn.Frame(2);
        }

        /// Inactive objects (a hot spot holds a clickable, a drop zone if its action uses an item); they wake with the level.
        public static GameObject Obj(string name, float x, float y = 0f)
        {
            // Built inactive so that components added afterwards wait to wake until Load activates
            // them.
            var go = new GameObject(name); go.SetActive(false);
            go.transform.position = new Vector3(x, y, 0f);
            // A 2x2 collider gives the touch input something to hit; the tests place spots at
            // least 4 units apart (for example -4 and 4, each spanning ±1) so the colliders never
            // overlap.
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            return go;
        }

        public static advActionMB Spot(advAction action, float x, float y = 0f)
        {
            GameObject go = Obj(action.Name, x, y);
            go.AddComponent<ClickableObject>();
            // A DropZone is added only when the action takes an item, so only those spots can
            // receive a dragged item.
            if (action.UseItem != null) go.AddComponent<DropZone>();
            advActionMB mb = go.AddComponent<advActionMB>();
            mb.Action = action;
            return mb;
        }

        public static advAction Action(string name, params advAction[] dependencies)
        {
            advAction a = ScriptableObject.CreateInstance<advAction>();
            // Every action built here belongs to "Hall", even in levels loaded as "Zoom" or
            // "Puzzle".
            a.Name = name; a.SceneName = "Hall";
            // Dependencies are added in argument order, and each is positive because bNegative
            // keeps its default.
            foreach (advAction d in dependencies) a.ActionDependencies.Add(new advAction.advActionDependency { Action = d });
            return a;
        }

        public static void Catalogue(object manager, string field, IEnumerable assets)
        {
            // Reads a private instance field by name through reflection and treats it as an IList;
            // a wrong name makes GetField return null and the call throws. The assets are appended
            // to what the list already holds.
            var list = (IList)manager.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            foreach (object a in assets) list.Add(a);
            (manager as ISerializationCallbackReceiver)?.OnAfterDeserialize(); // as the editor stores them
        }

        /// <summary>
        /// Goes through Camera.main, which finds the camera only because Load tags it MainCamera.
        /// </summary>
        public static Vector2 Screen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

        /// <summary>
        /// The two frames after the click let the tap be processed before the caller asserts.
        /// </summary>
        public static void Click(Component c) { StandIn.Click(Screen(c)); StandIn.Frame(2); }

        public static void Drag(Component from, Component to)
        {
            Vector2 a = Screen(from), b = Screen(to);
            StandIn.MouseMove(a); StandIn.MouseDown(); StandIn.Frame();
            // The first move is 12 pixels along the line to the target; from (100,100) towards
            // (200,100) it goes to (112,100).
            StandIn.MouseMove(a + (b - a).normalized * 12f); StandIn.Frame(); // just past the swipe tolerance
            StandIn.MouseMove(b); StandIn.Frame();
            // Two frames after release give the drop time to land.
            StandIn.MouseUp(); StandIn.Frame(2);
        }
    }

    public class ActionTests
    {
        [Fact]
        public void ClickingAnObjectRunsItsActionAndSavesIt()
        {
            GameHost.Boot();
            advAction open = Level.Action("OpenDoor");
            advActionMB door = Level.Spot(open, 0f);
            Level.Load("Hall", door);

            Level.Click(door);

            // Only the executed flag is checked, right after the click's two frames.
            Assert.True(open.GetExecuted());
        }

        [Fact]
        public void AnActionRunsOnlyAfterItsDependency()
        {
            GameHost.Boot();
            advAction unlock = Level.Action("Unlock"), open = Level.Action("Open", unlock);
            advActionMB lockSpot = Level.Spot(unlock, -4f), door = Level.Spot(open, 4f);
            Level.Load("Hall", lockSpot, door);

            // Open depends on Unlock, so this first click on the door must leave it unexecuted.
            Level.Click(door);
            Assert.False(open.GetExecuted());
            Level.Click(lockSpot);
            Level.Click(door);

            Assert.True(open.GetExecuted());
        }

        /// <summary>
        /// Each call makes a new CollectionItem, so the two collectors in the test are told apart
        /// by their own items.
        /// </summary>
        static advActionCollectItem Collect(Collection collection, string name)
        {
            var item = ScriptableObject.CreateInstance<CollectionItem>(); item.Name = name;
            var collect = ScriptableObject.CreateInstance<advActionCollectItem>();
            collect.collection = collection; collect.item = item;
            return collect;
        }

        /// <summary>
        /// The node actions run in the order given here.
        /// </summary>
        static void Interaction(advActionMB spot, params AC.Action[] actions)
        {
            advInteraction interaction = spot.gameObject.AddComponent<advInteraction>();
            interaction.Action = spot; interaction.actions = new List<AC.Action>(actions);
        }

        [Fact]
        public void AnInteractionRunsItsNodeActionsInOrderUntilOneEndsTheList()
        {
            GameHost.Boot();
            var collection = ScriptableObject.CreateInstance<Collection>();
            advActionCollectItem first = Collect(collection, "Coin"), after = Collect(collection, "Ring");
            var hint = ScriptableObject.CreateInstance<advActionShowTutorialPanel>(); hint.textID = "Hint_Drawer";
            var close = ScriptableObject.CreateInstance<advActionCloseZoom>(); close.Hide = true;
            advActionMB spot = Level.Spot(Level.Action("LookClose"), 0f);
            // Order is hint, collect, close, collect: the close zoom is expected to end the list,
            // so the second item stays uncollected.
            Interaction(spot, hint, first, close, after);
            Level.Load("Zoom", spot);

            Level.Click(spot);

            RootObject zoom = PRIRATIX.SceneManager.GetLoadedScene("Zoom");
            Assert.Equal("Hint_Drawer", zoom.GetComponentInChildren<advTutorialPanel>(true).text);
            Assert.True(first.item.Collected);
            // Hide on the close action is expected to deactivate the Zoom scene's root object.
            Assert.False(zoom.gameObject.activeSelf);
            Assert.False(after.item.Collected);
        }

        [Fact]
        public void AOnceOnlyActionRunsOnceAndASwitchFlipsOnEveryClick()
        {
            GameHost.Boot();
            advAction lever = Level.Action("Lever"), lamp = Level.Action("Lamp");
            // Lever keeps its defaults and should run only once; the lamp is made repeatable and a
            // switch.
            lamp.IsOnce = false; lamp.IsSwitch = true;
            advActionMB leverSpot = Level.Spot(lever, -4f), lampSpot = Level.Spot(lamp, 4f);
            Level.Load("Hall", leverSpot, lampSpot);
            int leverRuns = 0;
            // The handler sits on a static event; the next Boot removes it again.
            advActionsManager.OnActionExecute += a => { if (a == lever) leverRuns++; };

            Level.Click(leverSpot);
            Level.Click(leverSpot);
            Level.Click(lampSpot);
            Assert.True(lamp.GetExecuted());
            Level.Click(lampSpot);

            Assert.Equal(1, leverRuns);
            // The second lamp click flips its executed flag back to false.
            Assert.False(lamp.GetExecuted());
        }

        [Fact]
        public void StartupActionsRunOnLoadAndAutomaticOnesOnceTheirDependencyIsDone()
        {
            GameHost.Boot();
            advAction intro = Level.Action("Intro"), lever = Level.Action("Lever"), lights = Level.Action("Lights", lever);
            advActionMB introSpot = Level.Spot(intro, -6f), leverSpot = Level.Spot(lever, 0f), lightsSpot = Level.Spot(lights, 6f);
            // Intro is meant to run on load, and Lights as soon as its Lever dependency is done.
            introSpot.ExecuteAtStartup = true; lightsSpot.AutoExecute = true;
            Level.Load("Hall", introSpot, leverSpot, lightsSpot);

            Assert.True(intro.GetExecuted());
            Assert.False(lights.GetExecuted());
            Level.Click(leverSpot);

            Assert.True(lights.GetExecuted());
        }

        [Fact]
        public void ObjectsAreShownAndHiddenByTheirActionDependencies()
        {
            GameHost.Boot();
            advAction open = Level.Action("OpenDoor");
            advActionMB door = Level.Spot(open, 0f);
            GameObject opened = Level.Obj("DoorOpen", 0f), closed = Level.Obj("DoorClosed", 0f);
            opened.AddComponent<advSpriteState>().ActionDependencies.Add(new advAction.advActionDependency { Action = open });
            // The negative dependency shows the closed door only while OpenDoor has not run, the
            // mirror of the open door.
            closed.AddComponent<advSpriteState>().ActionDependencies.Add(new advAction.advActionDependency { Action = open, bNegative = true });
            Level.Load("Hall", door, opened, closed);
            // Checked right after the load, before any click.
            Assert.False(opened.activeSelf);
            Assert.True(closed.activeSelf);

            Level.Click(door);

            Assert.True(opened.activeSelf);
            Assert.False(closed.activeSelf);
        }

        [Fact]
        public void SkippingAMinigameRunsItsDependencyChainThenItsAndTheRewardActions()
        {
            GameHost.Boot();
            advAction find = Level.Action("FindPiece"), place = Level.Action("PlacePiece", find);
            advAction solve = Level.Action("SolvePuzzle", place), reward = Level.Action("OpenBox");
            advActionMB solveSpot = Level.Spot(solve, -4f), rewardSpot = Level.Spot(reward, 4f);
            // Neither action is clicked in this test; the skip is expected to run them.
            solveSpot.ManualExecute = true; rewardSpot.ManualExecute = true;
            var order = new List<advAction>();
            advActionsManager.OnActionExecute += x => order.Add(x);
            GameObject game = Level.Obj("Minigame", 0f, 3f);
            var observer = game.AddComponent<Minigames.MinigameObserver>();
            observer.Difficulties.Add(new Minigames.MinigameObserver.DifficultyList());
            observer.MinigameAction = solveSpot;
            game.AddComponent<ExecuteActionsOnMinigameWin>().Actions = new List<advActionMB> { rewardSpot };
            Level.Load("Puzzle", Level.Spot(find, -6f, 3f), Level.Spot(place, 6f, 3f), solveSpot, rewardSpot, game);

            observer.Skip();
            StandIn.Run(2f);

            // Expected order: the dependency chain find then place, then the reward, and the
            // minigame's own action last.
            Assert.Equal(new[] { find, place, reward, solve }, order);
        }

        [Fact]
        public void AnActionAnimationHoldsGameplayAndOtherActionsUntilItEnds()
        {
            GameHost.Boot();
            advAction open = Level.Action("OpenDoor");
            advAction light = Level.Action("Light");
            advActionMB door = Level.Spot(open, 0f), lamp = Level.Spot(light, 5f);
            GameObject anim = Level.Obj("DoorSwing", 0f);
            var animation = anim.AddComponent<advActionAnimation>();
            animation.ActionMB = door; animation.TriggerName = "";
            Level.Load("Hall", door, lamp, anim);
            int finished = 0;
            advActionsManager.OnActionExecuteFinish += a => { if (a == open) finished++; };

            Level.Click(door);
            lamp.Execute(); // deferred while the animation holds the actions
            // Half a second in, the animation is expected to still hold gameplay, the door's
            // finish and the deferred lamp.
            StandIn.Run(0.5f);
            Assert.True(anim.activeSelf);
            Assert.True(GameManager.Instance.LockGameplay);
            Assert.Equal(0, finished);
            Assert.False(light.GetExecuted());
            // At 1.5 s in total, the animation has ended and the deferred lamp action has run.
            StandIn.Run(1f);

            Assert.False(GameManager.Instance.LockGameplay);
            Assert.Equal(1, finished);
            Assert.False(anim.activeSelf);
            Assert.True(light.GetExecuted());
        }

        [Fact]
        public void AnActionAnimationThatLeavesGameplayRunningStillEnds()
        {
            GameHost.Boot();
            advActionMB wave = Level.Spot(Level.Action("Wave"), 0f);
            GameObject poster = Level.Obj("Poster", 5f), anim = Level.Obj("Waving", 0f);
            var animation = anim.AddComponent<advActionAnimation>();
            // Gameplay is left running; the poster is listed among the objects the animation hides
            // while it plays.
            animation.ActionMB = wave; animation.TriggerName = ""; animation.PauseGameplay = false; animation.HideObjects.Add(poster);
            Level.Load("Hall", wave, poster, anim);

            // Executed directly instead of clicked; the poster is expected to hide at once and
            // come back by 1.5 s.
            wave.Execute();
            Assert.False(poster.activeSelf);
            StandIn.Run(1.5f);
            Assert.True(poster.activeSelf);
        }
    }
}
