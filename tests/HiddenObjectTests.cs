/*
 * Tests for hidden-object levels. Each test boots the game host, registers scenes built in code,
 * loads them through PRIRATIX.SceneManager, drives input through StandIn (clicks, keys, mouse
 * moves and frames), and checks controller state, labels, executed actions and saved values. The
 * helpers build the pieces: advAction assets and their advActionMB holders, plain objects and
 * prefabs, and a level camera with EasyTouch. BuildHO assembles a one-stage observer with its
 * controller, items, labels prefab, stage action and finish action. LoadHO must set up the menu
 * comparer before registering and loading the HO scene, because Reload ends by opening the menu
 * panel through that comparer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Adv;
using HedgehogTeam.EasyTouch;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HiddenObjectTests
    {
        /// <summary>
        /// Used both as the registered scene name and as the location that saved HO variables are
        /// read from.
        /// </summary>
        internal const string Scene = "Sisters_HO";

        // PRIRATIX.Profile is internal to the game: a saved local variable is read through reflection.
        internal static T Saved<T>(string name, string location) => Profile.LoadLocalVar<T>(name, location);

        /// <summary>
        /// Creates a fresh advAction asset; moveTo defaults to the string "NULL", which is passed
        /// through as given.
        /// </summary>
        internal static advAction Action(string name, string scene, string moveTo = "NULL", bool zoom = false, params advAction[] after)
        {
            var a = ScriptableObject.CreateInstance<advAction>();
            a.Name = name; a.SceneName = scene; a.MoveToSceneName = moveTo; a.bMoveZoom = zoom;
            // Each action in after becomes a dependency of the new one; the action-sequence test
            // shows PutBack refusing to run until TakeKey has.
            foreach (advAction d in after) a.ActionDependencies.Add(new advAction.advActionDependency { Action = d });
            return a;
        }

        /// <summary>
        /// With hit set, the object gets a BoxCollider2D so pointer clicks can land on it; without
        /// one, a click passes through.
        /// </summary>
        internal static GameObject Go(string name, Transform parent = null, Vector3 pos = default, bool hit = false)
        {
            var go = new GameObject(name);
            go.transform.parent = parent;
            go.transform.position = pos;
            if (hit) go.AddComponent<BoxCollider2D>();
            return go;
        }

        internal static T Obj<T>(string name, Transform parent = null, Vector3 pos = default, bool hit = false) where T : Component =>
            Go(name, parent, pos, hit).AddComponent<T>();

        // A prefab as a scene keeps one: under an inactive holder.
        internal static GameObject Prefab(string name, Transform parent = null)
        {
            // The holder is deactivated before the child is created, so the child never wakes; the
            // child is returned, not the holder.
            GameObject holder = Go("prefabs", parent);
            holder.SetActive(false);
            return Go(name, holder.transform);
        }

        internal static T Prefab<T>(string name, Transform parent = null) where T : Component => Prefab(name, parent).AddComponent<T>();

        // An advActionMB holder as a scene holds it (its action set before it wakes); clickable unless manual.
        internal static advActionMB ActionMB(string name, advAction action, Transform parent = null, bool manual = true, Vector3 pos = default)
        {
            // The collider is added only for non-manual actions, since hit is passed as !manual.
            GameObject go = Go(name, parent, pos, !manual);
            // Components are added while the object is inactive, so advActionMB wakes at the final
            // SetActive with Action and ManualExecute already set.
            go.SetActive(false);
            if (!manual) go.AddComponent<ClickableObject>();
            // A DropZone is added only to clickable holders whose action names a UseItem.
            if (!manual && action.UseItem != null) go.AddComponent<DropZone>();
            var mb = go.AddComponent<advActionMB>();
            mb.Action = action;
            mb.ManualExecute = manual;
            go.SetActive(true);
            return mb;
        }

        // A level's camera and the EasyTouch object that turns the pointer into taps.
        internal static GameObject[] Level(params GameObject[] more)
        {
            // Tagged MainCamera so Camera.main, which ClickOn and the drag test use for screen
            // positions, finds it.
            Camera cam = Obj<Camera>("Camera");
            cam.orthographic = true;
            cam.tag = "MainCamera";
            // The caller's objects come first, then the camera and the EasyTouch object.
            return more.Concat(new[] { cam.gameObject, Obj<EasyTouch>("EasyTouch").gameObject }).ToArray();
        }

        // The gameplay menu arrives through a MenuComparer (the mobile build's menu path): the host supplies
        // the MenuComparerMobile prefab the gameplay menu manager loads (written once, into a copy of the
        // resources folder); its root scene holds the anchor the menus go under, and the HUD.
        static string resourcesWithComparer;

        /// <summary>
        /// Registers the MenuRoot scene on every call, but builds the resources copy only once per
        /// process. It then points ResourcesPath at the copy, opens the HOMenu gameplay menu and
        /// returns the comparer the manager loaded.
        /// </summary>
        internal static MenuComparer MenuComparerWithRoot(System.Func<GameObject[]> hud = null)
        {
            // With no hud callback, the root scene holds only the UIAnchor.
            GameHost.AddScene("MenuRoot", () => new[] { Obj<UIAnchor>("anchor").gameObject }.Concat(hud == null ? new GameObject[0] : hud()));
            // The static field caches the copy, so later tests reuse the same folder instead of
            // copying again.
            if (resourcesWithComparer == null)
            {
                // A new GUID folder under the temp path keeps the copy apart from any earlier run.
                string from = StandIn.ResourcesPath, to = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N"));
                foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    // File.Copy does not create folders, so each file's target directory is made
                    // first.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(to, Path.GetRelativePath(from, f))));
                    File.Copy(f, Path.Combine(to, Path.GetRelativePath(from, f)));
                }
                // WriteAllText overwrites any copied file of the same name, so these two
                // definitions win.
                File.WriteAllText(Path.Combine(to, "HOMenu.json"), "{\"name\": \"HOMenu\"}");
                File.WriteAllText(Path.Combine(to, "MenuComparerMobile.json"),
                    "{\"name\": \"MenuComparerMobile\", \"components\": [{\"$type\": \"MenuComparer\", \"rootSceneName\": \"MenuRoot\", \"menuList\": [\"@HOMenu\"]}]}");
                resourcesWithComparer = to;
            }
            // Set on every call, including when the cached copy is reused.
            StandIn.ResourcesPath = resourcesWithComparer;
            advGameplayMenuManager.Instance.ShowGameplayMenu("HOMenu");
            // Gives the menu manager two frames to load before the comparer is fetched.
            StandIn.Frame(2);
            return advGameplayMenuManager.Instance.GetMenuComparer();
        }

        /// <summary>
        /// Carries what the builders create so a test can reach it. BuildHO fills Controller,
        /// Observer, the two actions and Items, and LoadHO fills Menu. Select becomes
        /// NumItemsToSelect, and Extra runs inside BuildHO while the observer is still inactive.
        /// </summary>
        internal class HOScene
        {
            public advHOObserver Observer;
            public advHOController Controller;
            public advActionMB StageAction, FinishAction;
            public List<advHOItem> Items = new List<advHOItem>();
            public MenuComparer Menu;
            public int Select;
            public System.Action<HOScene, Transform> Extra;
        }

        // An HO level: one stage with a controller, its items, a labels prefab with two labels, the
        // stage's action and the action run after it.
        static GameObject[] BuildHO(HOScene s, string[] items)
        {
            // The builder runs again on every load, so Items is rebuilt to point at the new
            // objects rather than appended to.
            s.Items.Clear();
            Transform labelsParent = Go("Labels").transform;
            // The tag lets the labels parent be found by tag rather than by reference.
            labelsParent.tag = "HOLabelsParent";
            Transform labels = Prefab("LabelsPrefab", labelsParent).transform;
            // Exactly two label slots, so with three items only two show at once.
            for (int i = 0; i < 2; i++) Obj<UILabel>("Label" + i, labels).gameObject.AddComponent<advHOLabel>();

            Transform observer = Go("HOObserver").transform;
            // Kept inactive until the end, so the controller, actions and observer wake with the
            // stage list and actions already filled in.
            observer.gameObject.SetActive(false);
            s.Controller = Obj<advHOController>("HO", observer);
            s.Controller.LabelsPrefab = labels;
            s.Controller.NumItemsToSelect = s.Select;
            // Items are spaced two units apart from x = -3 (-3, -1, 1, 3 at y = 1), and each has a
            // collider so ClickOn can hit it.
            for (int i = 0; i < items.Length; i++) s.Items.Add(Obj<advHOItem>(items[i], s.Controller.transform, new Vector3(-3 + 2 * i, 1, 0), true));
            s.StageAction = ActionMB("HO_Stage0", Action("HO_Stage0", Scene), observer);
            s.FinishAction = ActionMB("HO_Finish", Action("HO_Finish", Scene), observer);
            // Added after the actions exist, since the stage entry and HOFinishAction refer to
            // them.
            s.Observer = observer.gameObject.AddComponent<advHOObserver>();
            s.Observer.stages.Add(new advHOObserver.advHOStage { controller = s.Controller, HOAction = s.StageAction });
            s.Observer.HOFinishAction = s.FinishAction;
            // Extra gets the controller's transform; its parent is the observer, which tests use
            // to add sibling stages.
            s.Extra?.Invoke(s, s.Controller.transform);
            observer.gameObject.SetActive(true);
            return Level(labelsParent.gameObject, observer.gameObject);
        }

        /// <summary>
        /// Convenience overload starting from an empty HOScene.
        /// </summary>
        internal static HOScene LoadHO(System.Func<GameObject[]> hud, params string[] items) => LoadHO(new HOScene(), hud, items);
        internal static HOScene LoadHO(HOScene s, System.Func<GameObject[]> hud, params string[] items)
        {
            // Must come before Reload, whose last step loads the panel through s.Menu.
            s.Menu = MenuComparerWithRoot(hud);
            // Registered as a factory, so every load builds fresh objects into s.
            GameHost.AddScene(Scene, () => BuildHO(s, items));
            Reload(s, false);
            return s;
        }

        // The HO level with the scene's own menu: an advMenuSelector shows it, and no comparer loads it.
        internal static HOScene LoadHOWithSceneMenu(HOScene s, params string[] items)
        {
            // An empty HOMenu scene for the advMenuSelector to load.
            GameHost.AddScene("HOMenu", () => new GameObject[0]);
            var extra = s.Extra;
            // Chains the caller's Extra after adding the selector, so both run.
            s.Extra = (sc, ho) => { Obj<advMenuSelector>("Menu", ho).MenuName = "HOMenu"; extra?.Invoke(sc, ho); };
            GameHost.AddScene(Scene, () => BuildHO(s, items));
            PRIRATIX.SceneManager.Instance.LoadLevel(Scene);
            // Runs two seconds of game time rather than a frame count.
            StandIn.Run(2f);
            return s;
        }

        // Loads the HO level (unloading it first if asked) and then its menu.
        static void Reload(HOScene s, bool unload = true)
        {
            // The first load in LoadHO skips this step, because the scene is not loaded yet.
            if (unload) PRIRATIX.SceneManager.Instance.UnloadScene(Scene, true);
            StandIn.Frame(2);
            PRIRATIX.SceneManager.Instance.LoadLevel(Scene);
            StandIn.Frame(2);
            // The menu panel is opened only after the level has had two frames.
            s.Menu.LoadPanel("HOMenu");
            StandIn.Frame(3);
        }

        internal static void ClickOn(Component c)
        {
            // Projects the component's world position through the level camera into screen pixels,
            // where the click is sent.
            Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
            StandIn.Click(new Vector2(p.x, p.y));
            StandIn.Frame(2);
        }

        /// <summary>
        /// Single throws unless exactly one label points at the item.
        /// </summary>
        static UILabel LabelOf(HOScene s, advHOItemBase item) => s.Controller.AllLabels.Single(l => l.Item == item).GetComponent<UILabel>();

        [Fact]
        public void FindingEveryListedItemFinishesTheStageAndSavesIt()
        {
            GameHost.Boot();
            HOScene s = LoadHO(null, "Key", "Cup", "Ring");
            List<advHOLabel> labels = s.Controller.AllLabels;
            // Whichever item the first label was given.
            advHOItem first = (advHOItem)labels[0].Item;
            ClickOn(first);
            Assert.True(first.IsFinded());
            // The found item no longer appears on any label.
            Assert.DoesNotContain(labels, l => l.Item == first);
            Assert.Equal(2, labels.Count(l => l.Item != null));
            // The found item's saved state is 3.
            Assert.Equal(3, Saved<int>("_HOItemState_" + first.name, Scene));

            // ToList snapshots the unfound items first, because each click changes IsFinded, which
            // the lazy Where would otherwise read mid-loop.
            foreach (advHOItem item in s.Items.Where(i => !i.IsFinded()).ToList()) ClickOn(item);
            Assert.Equal(HOState.Finished, s.Controller.State);
            // Four seconds let the stage action and then the finish action run.
            StandIn.Run(4f);
            Assert.True(s.StageAction.Action.GetExecuted());
            Assert.True(s.FinishAction.Action.GetExecuted());
            // The stage counter is saved as 1 after the only stage.
            Assert.Equal(1, Saved<int>("_HO_Stage_", Scene));
        }

        [Fact]
        public void HOBeginsOnTheSceneMenuPathWhereNoComparerLoadsTheMenu()
        {
            GameHost.Boot();
            HOScene s = LoadHOWithSceneMenu(new HOScene(), "Key", "Cup");
            // Two items give two labels, one each, so both slots are filled.
            Assert.Equal(2, s.Controller.AllLabels.Count);
            ClickOn(s.Items[0]);
            Assert.True(s.Items[0].IsFinded());
        }

        [Fact]
        public void TheDebugCheatsKeyFindsItemsWhileTheCheatIsOn()
        {
            GameHost.Boot();
            HOScene s = LoadHO(null, "Key", "Cup");
            // The F key finds items only once the Debug cheat is on.
            CheatsManager.Instance.SetCheatOn("Debug", true);
            StandIn.Key(KeyCode.F, true);
            StandIn.Frame(2);
            Assert.All(s.Items, i => Assert.True(i.IsFinded()));
        }

        [Fact]
        public void FinishedStageGivesWayToTheNextStageOnTheNextVisit()
        {
            GameHost.Boot();
            advHOController second = null;
            HOScene s = LoadHO(new HOScene
            {
                Extra = (sc, ho) =>
                {
                    // Added beside the first controller under the observer, sharing its labels
                    // prefab.
                    second = Obj<advHOController>("HO1", ho.parent);
                    second.LabelsPrefab = sc.Controller.LabelsPrefab;
                    Obj<advHOItem>("Shell", second.transform, new Vector3(0, -2, 0), true);
                    var stage = ActionMB("HO_Stage1", Action("HO_Stage1", Scene), ho.parent);
                    // Appended as stage 1 after BuildHO's stage 0.
                    sc.Observer.stages.Add(new advHOObserver.advHOStage { controller = second, HOAction = stage });
                }
            }, null, "Key");
            // The second stage's controller stays inactive while stage 0 runs.
            Assert.False(second.gameObject.activeSelf);
            ClickOn(s.Items[0]);
            StandIn.Run(4f);
            // Finishing the only item of stage 0 moves the observer to stage 1.
            Assert.Equal(1, s.Observer.CurrentStage);

            // The reload rebuilds the scene and runs Extra again, so second and s.Controller now
            // point at the new objects.
            Reload(s);
            Assert.False(s.Controller.gameObject.activeSelf);
            Assert.Equal(HOState.Started, second.State);
            // The second stage shows only its own Shell item.
            Assert.Equal("Shell", Assert.Single(second.AllLabels, l => l.Item != null).Item.name);
        }

        [Fact]
        public void ReplayedSingleLevelRunsItsOwnFinishActionAndLeavesTheSaveAlone()
        {
            GameHost.Boot();
            // Single-level mode switches which finish action the observer uses.
            GameManager.Instance.IsSingleLevelMode = true;
            HOScene s = LoadHO(new HOScene { Extra = (sc, ho) => sc.Observer.HOFinishAction_SingleLevel = ActionMB("HO_Replay", Action("HO_Replay", Scene), ho) }, null, "Key");
            var run = new List<string>();
            // A static event; the handler records action names in execution order.
            advActionsManager.OnActionExecute += a => run.Add(a.Name);
            ClickOn(s.Items[0]);
            StandIn.Run(4f);
            // HO_Replay runs in place of HO_Finish.
            Assert.Equal(new[] { "HO_Stage0", "HO_Replay" }, run);
            // Finishing clears the mode, leaves the stage action unmarked and keeps the stage at
            // 0.
            Assert.False(GameManager.Instance.IsSingleLevelMode);
            Assert.False(s.StageAction.Action.GetExecuted());
            Assert.Equal(0, s.Observer.CurrentStage);
        }

        [Fact]
        public void AutoplaySkipsTheHOStageOnce()
        {
            GameHost.Boot();
            // Autoplay starts off, so nothing is skipped before the cheat.
            Assert.False(advAutoPlay.Instance.IsEnabled);
            HOScene s = LoadHO(null, "Key");
            var run = new List<string>();
            advActionsManager.OnActionExecute += a => run.Add(a.Name);
            CheatsManager.Instance.SetCheatOn("Auto", true);
            // Two hundred frames give autoplay time to run the stage.
            StandIn.Frame(200);
            // The stage and finish actions both run without the item being found, and skipping is
            // then no longer offered.
            Assert.Equal(new[] { "HO_Stage0", "HO_Finish" }, run);
            Assert.False(s.Observer.IsSkipAvailable());
            Assert.False(s.Items[0].IsFinded());
        }

        [Fact]
        public void ActionSequenceHOFinishesWhenItsLastActionRuns()
        {
            GameHost.Boot();
            advActionMB step = null, last = null, stageAction = null;
            advAHOController aho = null;
            GameHost.AddScene(Scene, () =>
            {
                Transform observer = Go("HOObserver").transform;
                observer.gameObject.SetActive(false);
                aho = Obj<advAHOController>("AHO", observer);
                // Matches the name of the action given to the last holder below, which ends the
                // sequence.
                aho.LastActionInSequenceName = "PutBack";
                // Clickable holders, two units left and right of center.
                step = ActionMB("TakeKey", Action("TakeKey", Scene), aho.transform, false, new Vector3(-2, 0, 0));
                last = ActionMB("PutBack", Action("PutBack", Scene, "NULL", false, step.Action), aho.transform, false, new Vector3(2, 0, 0));
                stageAction = ActionMB("AHO_Stage0", Action("AHO_Stage0", Scene), observer);
                observer.gameObject.AddComponent<advHOObserver>().stages.Add(new advHOObserver.advHOStage { controller = aho, HOAction = stageAction });
                observer.gameObject.SetActive(true);
                return Level(observer.gameObject);
            });
            PRIRATIX.SceneManager.Instance.LoadLevel(Scene);
            StandIn.Frame(3);
            Assert.Equal(HOState.Started, aho.State);

            // PutBack depends on TakeKey, so clicking it first does nothing.
            ClickOn(last);
            Assert.False(last.Action.GetExecuted());
            ClickOn(step);
            // Running a middle step of the sequence does not finish it.
            Assert.Equal(HOState.Started, aho.State);
            ClickOn(last);
            Assert.Equal(HOState.Finished, aho.State);
            StandIn.Run(4f);
            Assert.True(stageAction.Action.GetExecuted());
        }

        [Fact]
        public void ReloadedHOKeepsTheDrawnItemsAndWhatWasFound()
        {
            GameHost.Boot();
            // Two of the four items are drawn into play.
            HOScene s = LoadHO(new HOScene { Select = 2 }, null, "Key", "Cup", "Ring", "Coin");
            // Names are sorted so the comparison after reload ignores draw order.
            string[] drawn = s.Items.Where(i => i.IsInGame()).Select(i => i.name).OrderBy(n => n).ToArray();
            Assert.Equal(2, drawn.Length);
            advHOItem found = s.Items.First(i => i.IsInGame());
            ClickOn(found);
            Assert.True(found.IsFinded());
            // Moving is blocked only while a find effect plays: here none plays.
            GameManager.Instance.LockMove = true;
            Assert.True(GameManager.Instance.LockMove);
            GameManager.Instance.LockMove = false;

            Reload(s);
            // The same two items are drawn again after the reload.
            Assert.Equal(drawn, s.Items.Where(i => i.IsInGame()).Select(i => i.name).OrderBy(n => n).ToArray());
            advHOItem left = s.Items.Single(i => i.IsInGame() && !i.IsFinded());
            // Looked up by name because the reload made new objects; the found item stays hidden.
            Assert.False(s.Items.Single(i => i.name == found.name).gameObject.activeSelf);
            // The only label with an item is the drawn item not yet found.
            Assert.Same(left, Assert.Single(s.Controller.AllLabels, l => l.Item != null).Item);
        }

        [Fact]
        public void ActionItemIsLockedUntilItsActionRuns()
        {
            GameHost.Boot();
            advActionMB open = null;
            advHOItemAction box = null;
            HOScene s = LoadHO(new HOScene
            {
                Extra = (sc, ho) =>
                {
                    // A clickable action below center, with the box to its right.
                    open = ActionMB("OpenBox", Action("OpenBox", Scene), ho, false, new Vector3(0, -2, 0));
                    box = Obj<advHOItemAction>("Box", ho, new Vector3(2, -2, 0), true);
                    box.ActionMB = open;
                    // Added after BuildHO filled Items, so the list includes the box.
                    sc.Items.Add(box);
                }
            }, null, "Key");
            // The box's label uses the locked color until its action has run.
            Assert.Equal(s.Controller.LabelColorLocked, LabelOf(s, box).color);

            ClickOn(box);
            // Clicking a locked box does not find it.
            Assert.False(box.IsFinded());
            ClickOn(open);
            Assert.Equal(s.Controller.LabelColorActive, LabelOf(s, box).color);
            ClickOn(box);
            Assert.True(box.IsFinded());
        }

        [Fact]
        public void GroupSharesOneLabelUntilItsLastItemIsFound()
        {
            GameHost.Boot();
            var shells = new List<advHOItem>();
            HOScene s = LoadHO(new HOScene
            {
                Extra = (sc, ho) =>
                {
                    // Two preselected shells under one group, at x = -2 and x = 2.
                    Transform group = Obj<advHOItemGroup>("Shells", ho).transform;
                    for (int i = 0; i < 2; i++)
                    {
                        shells.Add(Obj<advHOItem>("Shell" + i, group, new Vector3(-2 + 4 * i, -2, 0), true));
                        shells[i].Preselect = true;
                    }
                    sc.Items.AddRange(shells);
                }
            }, null, "Key", "Cup");
            advHOItemGroup g = shells[0].Group;
            // With two shells unfound the group label reads Shells_2; after one is found it reads
            // Shells.
            Assert.Equal("Shells_2", LabelOf(s, g).text);

            ClickOn(shells[0]);
            Assert.True(shells[0].IsFinded());
            Assert.Equal("Shells", LabelOf(s, g).text);
            ClickOn(shells[1]);
            // Once the last shell is found, no label points at the group.
            Assert.All(s.Controller.AllLabels, l => Assert.IsType<advHOItem>(l.Item));
        }

        [Fact]
        public void DraggingTheCandleOverThePipesOpensTheirZoomAndCarriesItIn()
        {
            GameHost.Boot();
            advActionMB pipes = null;
            DragableObject candle = null;
            GameHost.AddScene("Bathroom", () =>
            {
                // Moves to Bathroom_Pipes with zoom. It is manual, so no collider comes with it,
                // and a 2x2 one is added by hand.
                pipes = ActionMB("OpenPipes", Action("OpenPipes", "Bathroom", "Bathroom_Pipes", true), null, true, new Vector3(3, 0, 0));
                pipes.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                GameObject aho = Go("AHO");
                // Inactive while zoom_pipes is assigned, so BathroommAHO wakes with it set.
                aho.SetActive(false);
                aho.AddComponent<BathroommAHO>().zoom_pipes = pipes;
                aho.SetActive(true);
                candle = Obj<DragableObject>("drag_SB_candle", null, new Vector3(-3, 0, 0), true);
                return Level(pipes.gameObject, aho, candle.gameObject);
            });
            PRIRATIX.SceneManager.Instance.LoadLevel("Bathroom");
            StandIn.Frame(3);

            Vector3 from = Camera.main.WorldToScreenPoint(candle.transform.position), to = Camera.main.WorldToScreenPoint(pipes.transform.position);
            StandIn.MouseMove(from);
            StandIn.MouseDown();
            // Ten steps along a straight line, t = 0.1 to 1.0, with a frame before each move, so
            // the drag is seen as motion.
            for (int i = 1; i <= 10; i++)
            {
                StandIn.Frame();
                StandIn.MouseMove(Vector3.Lerp(from, to, i / 10f));
            }
            StandIn.Frame(2);
            Assert.True(pipes.Action.GetExecuted());
            // The candle is on layer 17 while held over the pipes and back on layer 0 after
            // release.
            Assert.Equal(17, candle.gameObject.layer);
            StandIn.MouseUp();
            StandIn.Frame(2);
            Assert.Equal(0, candle.gameObject.layer);
        }
    }
}
