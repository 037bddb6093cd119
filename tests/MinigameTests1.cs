// Tests of the minigame framework (observer, controller, skip button) and of the grid (with gravity),
// pipe, jigsaw, painting, slider, switch, voltmeter and code-entry minigames, built as their scenes hold them.
using System.Collections.Generic;
using Adv;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using Minigames;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Every test boots a fresh host, builds scene "mg" through Load and drives it with simulated
    /// pointer input. It then checks the win through the observer's finishing action and checks the
    /// values saved to the profile under scene "mg".
    /// </summary>
    public class MinigameTests1
    {
        /// <summary>
        /// Camera of the scene loaded last: Tap and Drag project through it, so Load must set it
        /// before any input is sent. It is a static shared by all tests, which holds only because
        /// the assembly turns off parallel test runs.
        /// </summary>
        static Camera cam;

        /// <summary>
        /// Projects the component's world position to screen pixels, clicks there and runs one
        /// frame, so the click is handled before the next assertion.
        /// </summary>
        static void Tap(Component c) { StandIn.Click(cam.WorldToScreenPoint(c.transform.position)); StandIn.Frame(); }

        // Presses on the object, moves the pointer by the offset over the given frames and lets go.
        static void Drag(Component c, Vector3 by, int frames = 20)
        {
            // Both ends are computed once, from the start position, so the pointer path does not
            // follow the object while it moves.
            Vector2 a = cam.WorldToScreenPoint(c.transform.position), b = cam.WorldToScreenPoint(c.transform.position + by);
            StandIn.MouseMove(a); StandIn.MouseDown(); StandIn.Frame();
            // Lerp with i / frames moves the pointer in equal steps and lands exactly on b when i
            // equals frames. Few frames make a fast move: 3 frames cover 100 units in steps of
            // about 33, which the grid test treats as a swipe.
            for (int i = 1; i <= frames; i++) { StandIn.MouseMove(Vector2.Lerp(a, b, i / (float)frames)); StandIn.Frame(); }
            // Half a second after release lets snapping, sliding or returning moves settle before
            // the caller asserts.
            StandIn.MouseUp(); StandIn.Run(0.5f);
        }

        // An inactive object, so that its components get their fields before Awake, as in a scene.
        static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            // Load activates only what sits under its root, so an object made here without a
            // parent must either be reparented under the root or be activated by the caller, as
            // the skip button is.
            go.SetActive(false);
            // SetParent with false keeps x and y as positions local to the parent.
            if (parent) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        static T Box<T>(GameObject go, float size) where T : Component
        {
            // The square collider goes on before T. Its size is a side in world units, so with the
            // test camera a size of 80 is an 80-pixel hit box.
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go.AddComponent<T>();
        }

        static advActionMB Action(string name, Transform parent)
        {
            // A fresh advAction asset, named and tied to scene "mg", wrapped in an advActionMB
            // that the tests run by hand through Execute.
            var a = ScriptableObject.CreateInstance<advAction>();
            a.Name = name; a.SceneName = "mg";
            var mb = Obj(name, parent).AddComponent<advActionMB>();
            mb.ManualExecute = true; mb.Action = a;
            // Its own active flag is set here, but it is active in the hierarchy only once Load
            // activates its parents.
            mb.gameObject.SetActive(true);
            return mb;
        }

        // A profile value as the game saved it (Profile is internal to the game).
        static T Saved<T>(string key) => Profile.LoadLocalVar<T>(key, "mg");

        /// <summary>
        /// Won reads whether the observer's finishing action has executed, not any state of the
        /// controller.
        /// </summary>
        static bool Won(MinigameObserver obs) { return obs.MinigameAction.Action.GetExecuted(); }

        // Loads scene "mg": a root with the controller the builder makes and its observer (finishing and
        // move actions), and a camera (1 unit = 1 pixel) with EasyTouch; all objects wake at the end.
        static MinigameObserver Load(System.Func<Transform, MinigameController> build, bool asLevel = false, System.Action<MinigameObserver> more = null)
        {
            // Assigned only when the scene builder runs inside LoadPanel or LoadLevel, so it holds
            // the observer only after the load call below.
            MinigameObserver obs = null;
            GameHost.AddScene("mg", () =>
            {
                var root = new GameObject("mg");
                var c = build(root.transform);
                obs = Obj("Observer", root.transform).AddComponent<MinigameObserver>();
                // The builder's controller is the only set in the list; the more callback can
                // insert others and shift its index.
                obs.Difficulties.Add(new MinigameObserver.DifficultyList { Controllers = new List<MinigameController> { c } });
                obs.MinigameAction = Action("mgAction", obs.transform);
                obs.WinMoveAction = Action("mgMove", obs.transform);
                if (more != null) more(obs);
                // The true argument includes inactive objects, so every object under the root,
                // with its fields already set, is activated here together.
                foreach (var t in root.GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(true);
                var camera = new GameObject("Camera");
                camera.transform.position = new Vector3(0, 0, -10);
                cam = camera.AddComponent<Camera>();
                // An orthographic size is half the view height in world units, and half the screen
                // height in pixels gives one unit per pixel.
                cam.orthographic = true; cam.orthographicSize = UnityEngine.Screen.height / 2f;
                camera.AddComponent<EasyTouch>();
                // The camera is a root of its own, outside the activation loop, and is active from
                // creation.
                return new[] { root, camera };
            });
            // asLevel picks LoadLevel over LoadPanel; the switch tests use it.
            if (asLevel) PRIRATIX.SceneManager.Instance.LoadLevel("mg"); else PRIRATIX.SceneManager.Instance.LoadPanel("mg");
            // Three frames let the load and the wake-up finish before the observer is returned.
            StandIn.Frame(3);
            return obs;
        }

        [Fact]
        public void ObserverStartsTheSetOfTheDifficultyOnceAllowedAndWinsWithTheActionToWin()
        {
            GameHost.Boot();
            // Difficulty 1 selects the second entry of Difficulties.
            GameManager.Instance.SetDifficulty((GameManager.GameDifficulty)1);
            MinigameController easy = null, hard = null;
            advActionMB key = null, lever = null;
            var obs = Load(root =>
            {
                easy = Obj("easy", root).AddComponent<MinigameController>();
                return hard = Obj("hard", root).AddComponent<MinigameController>();
            }, false, o =>
            {
                // Inserting easy at index 0 moves hard, the builder's controller, to index 1, so
                // the chosen difficulty runs hard and easy stays off.
                o.Difficulties.Insert(0, new MinigameObserver.DifficultyList { Controllers = new List<MinigameController> { easy } });
                key = Action("key", o.transform);
                o.MinigameStartAction = Action("open", o.transform);
                // Making the start action depend on key holds the whole minigame back until key
                // has executed.
                o.MinigameStartAction.Action.ActionDependencies.Add(new advAction.advActionDependency { Action = key.Action });
                o.ActionToWin = lever = Action("lever", o.transform);
            });
            // Before key runs, the chosen controller must not be active.
            Assert.False(hard.IsActive());
            key.Execute();                        // the start action can run now: the game starts
            StandIn.Frame(3);
            Assert.False(easy.gameObject.activeSelf);
            Assert.True(hard.IsInWinState());     // a bare controller is solved as soon as it starts
            Assert.False(Won(obs));               // but the lever is not pulled yet
            lever.Execute();
            // One and a half seconds lets the win sequence that follows the lever finish.
            StandIn.Run(1.5f);
            Assert.True(hard.IsInWinState() && !hard.IsActive());
            Assert.True(Won(obs));
            Assert.True(obs.WinMoveAction.Action.GetExecuted());
            // The chosen difficulty index is saved in the profile under scene "mg".
            Assert.Equal(1, Saved<int>("MinigameObserver_CurrentDifficulty"));
        }

        // The puzzle achievements of the achievements asset.
        static Achievements PuzzleAchievements()
        {
            // Adds to the shared Achievements instance the two achievements the puzzle tests read,
            // each with condition 1 and notifications off.
            Achievements achs = Achievements.GetInstance();
            foreach (var n in new[] { "PZ_WithoutSkip", "PZ_SolveTime" })
            {
                var a = ScriptableObject.CreateInstance<Achievement>();
                a.Name = n; a.ConditionValue = 1; a.Collection = achs; a.NotificationEnabled = false;
                achs.GetAllItems().Add(a);
            }
            return achs;
        }

        static Switch NewSwitch(string name, float x, int states, int current, int right, bool click = true)
        {
            // Created with no parent; LoadSwitches moves it under the switch controller so that
            // Load activates it.
            var go = Obj(name, null, x, 0);
            // With click false there is no collider and no ClickableObject, which suits display
            // switches the player cannot tap.
            if (click) Box<ClickableObject>(go, 80);
            var sw = go.AddComponent<Switch>();
            // One child per state, named after the switch plus the state index; the tests check
            // which child is active.
            for (int i = 0; i < states; i++) sw.SwitchStates.Add(Obj(name + i, go.transform).transform);
            // CurrentState is the start state and RightState the state the switch must reach.
            sw.CurrentState = current; sw.RightState = right;
            return sw;
        }

        // Actions the scene runs once its minigame is won or skipped.
        static advActionMB Reward(MinigameObserver obs)
        {
            // The runner sits on the observer's object and holds a single action, which the tests
            // check afterwards.
            var run = obs.gameObject.AddComponent<ExecuteActionsOnMinigameWin>();
            run.Actions = new List<advActionMB> { Action("reward", obs.transform) };
            return run.Actions[0];
        }

        // Switches under a SwitchController, with what else the scene puts on its object.
        static MinigameObserver LoadSwitches(System.Func<SwitchController, MinigameController> extra, System.Action<MinigameObserver> more, params Switch[] sw)
        {
            return Load(root =>
            {
                var sc = Obj("switches", root).AddComponent<SwitchController>();
                // Reparenting with false keeps each switch's x as its position under the
                // controller.
                foreach (var s in sw) s.transform.SetParent(sc.transform, false);
                sc.Switches = new List<Switch>(sw);
                // extra can put more components on the controller's object and may return another
                // controller in place of sc, as the code-entry test does with mgPasswordSwitches.
                return extra != null ? extra(sc) : sc;
            }, true, more);
        }

        [Fact]
        public void SkipButtonSkipsAnUnsolvedMinigameOnceChargedAndRunsTheWinActions()
        {
            GameHost.Boot();
            var achs = PuzzleAchievements();
            advActionMB reward = null;
            // Three states, starting at 0 with 2 as right; it is never tapped, so it stays
            // unsolved.
            Switch sw = NewSwitch("sw", 0, 3, 0, 2);
            var obs = LoadSwitches(null, o => reward = Reward(o), sw);
            var ui = new GameObject("UI Camera");
            ui.AddComponent<Camera>().orthographic = true;
            // A separate UI camera with UICamera handles the click on the skip button, which has a
            // 3D BoxCollider one unit wide at (3, 3).
            ui.AddComponent<UICamera>();
            var b = Obj("ButtonSkip", null, 3, 3);
            b.AddComponent<BoxCollider>().size = Vector3.one;
            b.AddComponent<UIButton>();
            // A charge time of 2 seconds for each of the three difficulties.
            b.AddComponent<ButtonSkip>().DifficultyChargeTimeInSeconds = new List<int> { 2, 2, 2 };
            b.SetActive(true);
            // The click point comes from the UI camera, not from the minigame camera.
            Vector2 at = ui.GetComponent<Camera>().WorldToScreenPoint(b.transform.position);
            // Two frames let the button wake before the first click.
            StandIn.Frame(2);
            StandIn.Click(at); StandIn.Frame(5);
            Assert.False(Won(obs));               // still charging
            // Two and a half seconds is past the 2-second charge.
            StandIn.Run(2.5f);
            StandIn.Click(at); StandIn.Run(2f);
            // The skip wins without a solve: the switch is still wrong, yet the win actions ran
            // and PZ_WithoutSkip is not collected.
            Assert.False(sw.IsInRightState);
            Assert.True(Won(obs));
            Assert.True(obs.WinMoveAction.Action.GetExecuted());
            Assert.True(reward.Action.GetExecuted());
            Assert.False(achs.IsItemCollected("PZ_WithoutSkip"));
        }

        [Fact]
        public void SwitchesAreWonWhenAllStandRightAndALinkedSwitchTurnsAlong()
        {
            GameHost.Boot();
            var achs = PuzzleAchievements();
            // Both switches have three states, start at 0 and need 2, at x -100 and 100.
            Switch a = NewSwitch("a", -100, 3, 0, 2), b = NewSwitch("b", 100, 3, 0, 2);
            // With b linked to a, a tap on a turns b too.
            a.DependendantSwitches.Add(b);
            var obs = LoadSwitches(null, null, a, b);
            Tap(a);                               // a to 1, and b along with it
            Assert.Equal(1, b.CurrentState);
            Assert.True(b.SwitchStates[1].gameObject.activeSelf && !b.SwitchStates[0].gameObject.activeSelf);
            Assert.False(Won(obs));
            // This wait before the solve is what leaves PZ_SolveTime uncollected at the end.
            StandIn.Run(61f);                     // a slow solve
            Tap(b); Tap(a);
            // Each switch's state is saved under its name plus "_Switch_State".
            Assert.Equal(2, Saved<int>("a_Switch_State"));
            Assert.True(Won(obs));
            // Solved without the skip button, so PZ_WithoutSkip is collected.
            Assert.True(achs.IsItemCollected("PZ_WithoutSkip"));
            Assert.False(achs.IsItemCollected("PZ_SolveTime"));
        }

        [Fact]
        public void PasswordSwitchesMustBeTurnedInOrder()
        {
            GameHost.Boot();
            // Two-state switches that start at 0 and need 1.
            Switch a = NewSwitch("a", -100, 2, 0, 1), b = NewSwitch("b", 100, 2, 0, 1);
            // Password goes on the switch controller's object, and the switch controller stays the
            // minigame controller.
            var obs = LoadSwitches(sc => { sc.gameObject.AddComponent<Password>(); return sc; }, null, a, b);
            Tap(b);                               // out of order: turned back off
            // One second for the out-of-order switch to be turned back.
            StandIn.Run(1f);
            Assert.False(b.IsInRightState);
            Assert.False(Won(obs));
            // Tapping a then b solves it.
            Tap(a); Tap(b);
            Assert.True(Won(obs));
        }

        [Fact]
        public void SwitchCodeTurnsTheSwitchesBackOnAWrongCode()
        {
            GameHost.Boot();
            // Index 0 is unused, so each array index equals the Bit of its switch.
            var sw = new Switch[4];
            // Switches at x -150, 0 and 150, two-state, starting off, each with an mgPasswordItem
            // whose Bit is its index.
            for (int i = 1; i <= 3; i++) (sw[i] = NewSwitch("sw" + i, -300 + 150 * i, 2, 0, 1)).gameObject.AddComponent<mgPasswordItem>().Bit = i;
            var obs = LoadSwitches(sc =>
            {
                var pw = sc.gameObject.AddComponent<mgPasswordSwitches>();
                foreach (var s in sc.Switches) pw.ClickableItems.Add(s.GetComponent<mgPasswordItem>());
                // With CodeLength 3, ValidCode 312 is entered as taps on bits 3, 1 and 2, as the
                // second sequence below does.
                pw.CodeLength = 3; pw.ValidCode = 312;
                return pw;
            }, null, sw[1], sw[2], sw[3]);
            // Taps 1, 2, 3 make a full wrong code: after a second every switch is back off and
            // nothing is won.
            Tap(sw[1]); Tap(sw[2]); Tap(sw[3]);
            StandIn.Run(1f);
            Assert.False(sw[1].IsInRightState || sw[2].IsInRightState || sw[3].IsInRightState);
            Assert.False(Won(obs));
            Tap(sw[3]); Tap(sw[1]); Tap(sw[2]);
            Assert.True(Won(obs));
        }

        [Fact]
        public void VoltmeterIsWonWhenBothSidesCarryTheSameVoltage()
        {
            GameHost.Boot();
            var s = new Switch[7];
            int[] values = { 5, 3, 2 };
            for (int i = 0; i < 7; i++)
            {
                // i / 2 starts s0 and s1 in state 0 and s2 in state 1. The displays d3 to d6 get
                // 10 states and no click collider.
                s[i] = i < 3 ? NewSwitch("s" + i, -200 + 200 * i, 2, i / 2, 0) : NewSwitch("d" + i, 0, 10, 0, 0, false);
                // The win here comes from equal sums, not from each switch at RightState 0: at the
                // win, s1 stands in state 1.
                s[i].RightStateCheck = false; s[i].CanSwitchRightValue = true;
                if (i < 3) s[i].Value = values[i];
            }
            mgDigitsController dc = null;
            var obs = Load(root =>
            {
                dc = Obj("voltmeter", root).AddComponent<mgDigitsController>();
                foreach (var sw in s) sw.transform.SetParent(dc.transform, false);
                dc.Switches = new List<Switch> { s[0], s[1], s[2] };
                // The three clickable switches both make up the two sides and feed the digit
                // displays.
                dc.ForDigSwitches = dc.Switches;
                // Two display pairs: the test reads Digit_R_2 after the first tap and Digit_G_2
                // after the last.
                dc.Digit_R_1 = s[3]; dc.Digit_R_2 = s[4]; dc.Digit_G_1 = s[5]; dc.Digit_G_2 = s[6];
                dc.ArrowRotate = Obj("arrow", dc.transform);
                return dc;
            });
            Tap(s[0]);                            // left 5+2, right 3
            // The left sum of 7 shows on the second R digit.
            Assert.Equal(7, dc.Digit_R_2.CurrentState);
            Assert.False(Won(obs));
            Tap(s[0]); Tap(s[1]);                 // left 3+2, right 5
            Assert.Equal(5, dc.Digit_G_2.CurrentState);
            // Both sides now carry 5.
            Assert.True(Won(obs));
        }

        [Fact]
        public void DigitCodeIsWonOnlyByTheValidCode()
        {
            GameHost.Boot();
            // Index 0 is unused, so each index equals its key's Bit.
            var keys = new mgPasswordItem[4];
            var obs = Load(root =>
            {
                var pw = Obj("code", root).AddComponent<mgPassword>();
                for (int i = 1; i <= 3; i++)
                {
                    // Keys at x -150, 0 and 150, each with an 80-unit collider, then a
                    // ClickableObject on the same object.
                    pw.ClickableItems.Add(keys[i] = Box<mgPasswordItem>(Obj("key" + i, pw.transform, -300 + 150 * i), 80));
                    keys[i].gameObject.AddComponent<ClickableObject>();
                    keys[i].Bit = i;
                }
                pw.CodeLength = 3; pw.ValidCode = 312;
                return pw;
            });
            // Taps 3, 2, 1 use every key, but in the wrong order.
            Tap(keys[3]); Tap(keys[2]); Tap(keys[1]);
            Assert.False(Won(obs));
            Tap(keys[3]); Tap(keys[1]); Tap(keys[2]);
            Assert.True(Won(obs));
        }

        // A board the pieces are dropped on, as the scenes hold one under their draggable pieces.
        static void Board(Transform parent) { Box<DropZone>(Obj("board", parent), 700); }

        static GridItem Cell<T>(string name, GridController grid, int x, int y = 0) where T : GestureObjectBase
        {
            // Cell (x, y) sits at its centre, ((x + 0.5) * 100, (y + 0.5) * 100) from the grid's
            // corner: cell 4 sits at 450, which is 200 in world x for a five-cell grid. The
            // collider fills the 100-unit cell.
            var item = Box<T>(Obj(name, grid.transform, (x + 0.5f) * 100, (y + 0.5f) * 100), 100).gameObject.AddComponent<GridItem>();
            // The item is tied to its grid, and the Center anchor matches the centred placement.
            item.controller = grid; item.Anchor = GridItem.AnchorType.Center;
            return item;
        }

        static GridController Grid(Transform root, int cells, int rows = 1)
        {
            // The grid is shifted by half its size, to (-250, -50) for five cells in one row,
            // which centres the board on the root; the size of 0 is replaced just below.
            var grid = Box<GridController>(Obj("grid", root, -50 * cells, -50 * rows), 0);
            grid.GetComponent<BoxCollider2D>().size = new Vector2(100 * cells, 100 * rows);
            // Size and offset place the collider from the grid's origin up and to the right,
            // covering the cells exactly.
            grid.GetComponent<BoxCollider2D>().offset = new Vector2(50 * cells, 50 * rows);
            grid.CellCountX = cells; grid.CellCountY = rows; grid.CellSizeX = grid.CellSizeY = 100;
            // Items starts empty; each test adds its own cells.
            grid.Items = new List<GridItem>();
            return grid;
        }

        [Fact]
        public void GridIsWonWhenTheBlockIsSlidToItsTargetCell()
        {
            GameHost.Boot();
            GridItem block = null;
            var obs = Load(root =>
            {
                var grid = Grid(root, 5);
                grid.gameObject.AddComponent<DropZone>();     // the grid takes the drops
                grid.ReachPositionWin = true;
                grid.Items.Add(block = Cell<DragableObject>("block", grid, 0));
                grid.Items.Add(Cell<DragableObject>("stone", grid, 4));
                // Target cell (3, 0) is one short of the stone in cell 4.
                block.TargetPositionX = 3; block.TargetPositionY = 0;
                return grid;
            });
            Drag(block, new Vector3(-100, 0, 0));      // the wall stops it
            // A slow one-cell drag moves the block one cell only, to cell 1.
            Drag(block, new Vector3(100, 0, 0));
            Assert.Equal(1, block.X);
            Assert.False(Won(obs));
            Drag(block, new Vector3(100, 0, 0), 3);    // a swipe: it slides on to the stone
            // The cell is saved under the item's name plus "_X".
            Assert.Equal(3, Saved<int>("block_X"));
            Assert.True(Won(obs));
        }

        [Fact]
        public void GridGravityDropsABlockIntoTheCellFreedBelowIt()
        {
            GameHost.Boot();
            GridItem stone = null, block = null;
            Load(root =>
            {
                // Two columns and three rows: the stone at (0, 0) and the block at the top, (0,
                // 2), with gravity.
                var grid = Grid(root, 2, 3);
                grid.gameObject.AddComponent<DropZone>();
                grid.Items.Add(stone = Cell<DragableObject>("stone", grid, 0, 0));
                grid.Items.Add(block = Cell<DragableObject>("block", grid, 0, 2));
                block.gameObject.AddComponent<GridGravity>();
                return grid;
            });
            // Half a second for the fall.
            StandIn.Run(0.5f);
            Assert.Equal(1, block.Y);             // it falls onto the stone
            // The stone moves to column 1 and frees (0, 0).
            Drag(stone, new Vector3(100, 0, 0));
            StandIn.Run(0.5f);
            Assert.Equal(1, stone.X);
            Assert.Equal(0, block.Y);
            // The fall is saved like a drag, under the name plus "_Y".
            Assert.Equal(0, Saved<int>("block_Y"));
        }

        static PipePuzzleItem Pipe(string name, GridController grid, int x, bool horizontal)
        {
            // The pipe sits on a clickable cell, so taps turn it.
            var cell = Cell<ClickableObject>(name, grid, x);
            var pipe = cell.gameObject.AddComponent<PipePuzzleItem>();
            // Two connector ends lie 50 units to either side of the centre, along x for a
            // horizontal pipe and along y for a vertical one, which puts them on the edges of the
            // 100-unit cell.
            foreach (int s in new[] { 50, -50 })
                pipe.Connectors.Add(Obj("end", cell.transform, horizontal ? s : 0, horizontal ? 0 : s).transform);
            return pipe;
        }

        [Fact]
        public void PipesAreWonWhenTurnedToJoinStartAndEnd()
        {
            GameHost.Boot();
            PipePuzzleItem a = null, b = null;
            advActionMB reward = null;
            var obs = Load(root =>
            {
                var pc = Obj("pipes", root).AddComponent<PipePuzzleController>();
                // The grid is a sibling of the pipe controller under the root, not its child.
                pc.Grid = Grid(root, 2);
                a = Pipe("a", pc.Grid, 0, true);
                b = Pipe("b", pc.Grid, 1, false);
                // Start and end are cells (0, 0) and (1, 0), the two cells of the row.
                pc.StartPoint = new Vector2(0, 0); pc.EndPoint = new Vector2(1, 0);
                return pc;
            }, false, o => reward = Reward(o));
            // Each tap is followed by 0.6 seconds so the turn can end.
            Tap(a); StandIn.Run(0.6f);
            Tap(b); StandIn.Run(0.6f);
            Assert.False(Won(obs));               // b joins, but a now stands across
            Tap(a); StandIn.Run(0.6f);
            // Both pipes report Connected once the path runs from start to end.
            Assert.True(a.Connected && b.Connected);
            Assert.True(Won(obs));
            Assert.True(reward.Action.GetExecuted());
        }

        static PuzzlePiece Piece(string name, Transform parent, float x, bool placed)
        {
            // Pieces are built at height 50 with a MeshRenderer and a 60-unit collider.
            var go = Obj(name, parent, x, 50);
            go.AddComponent<MeshRenderer>();
            var piece = Box<DragableObject>(go, 60).gameObject.AddComponent<PuzzlePiece>();
            piece.isPlaced = placed;
            // Every piece gets its own start object at (-250, -150) under the same parent.
            piece.StartPosition = Obj(name + "_start", parent, -250, -150).transform;
            return piece;
        }

        [Fact]
        public void JigsawIsWonWhenEveryPieceSnapsToItsPlace()
        {
            GameHost.Boot();
            PuzzlePiece piece = null, fixedPiece = null;
            var obs = Load(root =>
            {
                var pc = Obj("puzzle", root).AddComponent<PuzzleController>();
                Board(pc.transform);
                piece = Piece("piece", pc.transform, 100, false);
                fixedPiece = Piece("fixed", pc.transform, -300, true);
                // The fixed piece loses its start object.
                fixedPiece.StartPosition = null;
                // Three moving objects: one to place and two already placed, so only piece has to
                // move for the win.
                pc.MovingObjects = new List<MovingObject> { piece, Piece("done", pc.transform, -100, true), fixedPiece };
                // An empty restriction list, so no drop is refused for the area it lands in.
                pc.MoveRestriction = new List<Collider2D>();
                return pc;
            });
            Assert.Equal(new Vector3(-300, 50, 0), fixedPiece.transform.localPosition); // placed with no start: stays where it stands
            var start = new Vector3(-250, -150, 0);
            // The unplaced piece is moved to its start on load, away from (100, 50), where it was
            // built and where it later snaps.
            Assert.Equal(start, piece.transform.localPosition);
            Drag(piece, new Vector3(250, 100, 0));     // 100 units short of its place: back it goes
            Assert.Equal(start, piece.transform.localPosition);
            Assert.False(Won(obs));
            // From the start this reaches (110, 55), close enough to snap to (100, 50).
            Drag(piece, new Vector3(360, 205, 0));
            Assert.Equal(new Vector3(100, 50, 0), piece.transform.localPosition);
            // The placed flag is saved under the piece's name plus "_isPlaced".
            Assert.True(Saved<bool>("piece_isPlaced"));
            Assert.True(Won(obs));
        }

        [Fact]
        public void AFreePieceDroppedOntoAMoveRestrictionGoesBack()
        {
            GameHost.Boot();
            MovingObject plate = null;
            Load(root =>
            {
                var mc = Obj("table", root).AddComponent<MovingObjectsController>();
                Board(mc.transform);
                mc.MovingObjects = new List<MovingObject>();
                foreach (var name in new[] { "cup", "plate" })
                {
                    // The cup sits at (-100, -100) and the plate at (100, -100).
                    var go = Obj(name, mc.transform, name == "cup" ? -100 : 100, -100);
                    go.AddComponent<MeshRenderer>();
                    // Return-back is turned off for both, yet a drop onto a restriction still
                    // sends the plate back, as the test expects.
                    Box<DragableObject>(go, 60).SetReturnBack(false);
                    // plate keeps the last object made in the loop, the plate.
                    mc.MovingObjects.Add(plate = go.AddComponent<MovingObject>());
                }
                var shelf = Obj("shelf", mc.transform, 0, 200).AddComponent<BoxCollider2D>();
                shelf.size = new Vector2(80, 80);
                // The shelf, 80 units wide at (0, 200), is the only restriction.
                mc.MoveRestriction = new List<Collider2D> { shelf };
                return mc;
            });
            // A slow 60-frame drag that, from (100, -100), ends at (0, 200), on the shelf.
            Drag(plate, new Vector3(-100, 300, 0), 60);
            Assert.Equal(new Vector3(100, -100, 0), plate.transform.localPosition);
            // The refused drop saves nothing: no plate_X exists yet.
            Assert.False(Profile.IsLocalVarExist("plate_X", "mg"));
            // This drag ends at (0, 0), clear of the shelf, and the position is saved.
            Drag(plate, new Vector3(-100, 100, 0));
            Assert.True(Profile.IsLocalVarExist("plate_X", "mg"));
        }

        static T Zone<T>(string name, Transform root, float x, float y) where T : Component
        {
            // A drop zone with an 80-unit collider, plus component T on the same object.
            return Box<DropZone>(Obj(name, root, x, y), 80).gameObject.AddComponent<T>();
        }

        [Fact]
        public void PaintingIsWonWhenEveryPartHasItsColour()
        {
            GameHost.Boot();
            PaintingJar red = null, blue = null;
            PaintingPart roof = null, wall = null;
            PaintingBrush brush = null;
            var obs = Load(root =>
            {
                var mc = Obj("painting", root).AddComponent<MothersPaintingMinigameController>();
                (red = Zone<PaintingJar>("red", root, -200, 150)).MyColor = Color.red;
                (blue = Zone<PaintingJar>("blue", root, 0, 150)).MyColor = Color.blue;
                // Each part carries a tk2dSprite beside its PaintingPart.
                mc.MyParts.Add(roof = Zone<tk2dSprite>("roof", root, 200, 150).gameObject.AddComponent<PaintingPart>());
                mc.MyParts.Add(wall = Zone<tk2dSprite>("wall", root, 200, -50).gameObject.AddComponent<PaintingPart>());
                // The roof needs red and the wall blue.
                roof.MyCorrectColor = Color.red; wall.MyCorrectColor = Color.blue;
                // The brush starts at (0, -200) with a 10-unit collider.
                brush = Box<DragableObject>(Obj("brush", root, 0, -200), 10).gameObject.AddComponent<PaintingBrush>();
                return mc;
            });
            // Dips the brush in the jar, then brings it onto the part.
            System.Action<Component, Component> paint = (jar, part) =>
            {
                // Each offset is computed just before its drag, from where the brush is then, so
                // the pointer ends on the jar or the part wherever the last drop left the brush.
                Drag(brush, jar.transform.position - brush.transform.position);
                Drag(brush, part.transform.position - brush.transform.position);
            };
            // Blue on both parts: the wall is right, the roof wrong.
            paint(blue, roof); paint(blue, wall);
            Assert.Equal(Color.blue, roof.MyColor);
            Assert.False(Won(obs));
            paint(red, roof);
            // The part's colour is saved per channel; red has an r of 1.
            Assert.Equal(1f, Saved<float>("roof_Color_r"));
            Assert.True(Won(obs));
        }

        static DOTweenPath Line(GameObject go)
        {
            // A linear path between two waypoints at x -200 and 200; only the plain slider test
            // sets isLocal.
            var path = go.AddComponent<DOTweenPath>();
            path.pathType = PathType.Linear;
            path.wps.Add(new Vector3(-200, 0, 0)); path.wps.Add(new Vector3(200, 0, 0));
            return path;
        }

        static MinigameObserver LoadSlider<T>(System.Action<Transform, T> set) where T : PuzzleSlider
        {
            return Load(root =>
            {
                var sc = Obj("sliders", root).AddComponent<SliderController>();
                Board(sc.transform);
                // The slider starts at (-200, 0), the first waypoint, with a 40-unit collider.
                var slider = Box<DragableObject>(Obj("slider", sc.transform, -200, 0), 40).gameObject.AddComponent<T>();
                set(sc.transform, slider);
                sc.Sliders = new List<PuzzleSlider> { slider };
                return sc;
            });
        }

        [Fact]
        public void SliderIsWonAtItsTargetPointOfThePathAndIsLockedThere()
        {
            GameHost.Boot();
            PuzzleSlider slider = null;
            var obs = LoadSlider<PuzzleSlider>((sc, s) =>
            {
                // Five grid points on the 400-unit line sit at -200, -100, 0, 100 and 200, so
                // target 4 is at 100; once it is reached there, the test expects the slider to
                // stay.
                slider = s; s.AlignToGrid = true; s.GridPoints = 5; s.TargetPosition = 4; s.CanChangeWinPosition = false;
                Line(s.gameObject).isLocal = true;
            });
            // From -200 the pointer ends at (-20, 80), and the nearest point, 0, is point 3.
            Drag(slider, new Vector3(180, 80, 0));     // off the path, near its middle: to point 3 of 5
            Assert.Equal(new Vector3(0, 0, 0), slider.transform.localPosition);
            // The saved value is expected to be 50 at point 3 and 75 at point 4.
            Assert.Equal(50, Saved<int>("slider"));
            Assert.False(Won(obs));
            // From 0 this reaches 110, which aligns to 100.
            Drag(slider, new Vector3(110, 0, 0));      // to point 4
            Assert.True(Won(obs));
            // The drag would reach -50, but the slider stays at 100.
            Drag(slider, new Vector3(-150, 0, 0));     // locked at its right place
            Assert.Equal(75, Saved<int>("slider"));
        }

        [Fact]
        public void GraphSliderIsWonWhenItReachesItsTargetPoint()
        {
            GameHost.Boot();
            GraphSlider slider = null;
            SliderPoint a = null, b = null;
            var obs = LoadSlider<GraphSlider>((sc, s) =>
            {
                a = Obj("A", sc, -200, 0).AddComponent<SliderPoint>();
                // Points A and B sit at the two ends of the line.
                b = Obj("B", sc, 200, 0).AddComponent<SliderPoint>();
                var p = Obj("AB", sc).AddComponent<SliderPath>();
                p.Point1 = a; p.Point2 = b; p.Path = Line(p.gameObject);
                // One path, AB, listed on both of its points.
                a.Paths = new List<SliderPath> { p }; b.Paths = new List<SliderPath> { p };
                // The slider starts at A with B as its target.
                slider = s; s.CurrentPoint = a; s.TargetPoint = b;
            });
            // 60 of the 400 units between the points.
            Drag(slider, new Vector3(60, 0, 0));       // too short: back to A
            Assert.Same(a, slider.CurrentPoint);
            Assert.False(Won(obs));
            // From A at -200 this reaches 180, near B.
            Drag(slider, new Vector3(380, 0, 0));
            // One second for the move to end.
            StandIn.Run(1f);
            Assert.Same(b, slider.CurrentPoint);
            // The saved value is the name of the current point's object.
            Assert.Equal("B", Saved<string>("slider"));
            Assert.True(Won(obs));
        }
    }
}
