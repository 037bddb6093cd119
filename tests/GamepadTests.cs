// Tests of the gamepad (Rewired stand-in) on the game's parts that follow it: the on-screen keyboard, the
// draggable slider, the gamepad inventory bar, its prompt and its drop, minigame pieces (swap, jigsaw, paint),
// zone and button icons, the objects shown only with or without a gamepad, the joystick sample and the gate's
// inventory scroll. The gamepad is enabled in the settings and activated by a first button press.
using System.Collections.Generic;
using Adv;
using HedgehogTeam.EasyTouch;
using Minigames;
using PRIRATIX;
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GamepadTests
    {
        // A room of the objects under a camera where 1 world unit is 1 pixel and the screen centre, where
        // the gamepad cursor starts, is the world origin.
        static void Room(params GameObject[] objects)
        {
            GameHost.LoadScene("Room", () =>
            {
                var c = new GameObject("Camera") { tag = "MainCamera" };
                c.transform.position = new Vector3(0, 0, -10);
                Camera cam = c.AddComponent<Camera>();
                cam.orthographic = true;
                // With orthographicSize at half the screen height, one world unit is one pixel;
                // for a 720-pixel screen the size is 360 and world y runs from -360 to 360.
                cam.orthographicSize = Screen.height / 2f;
                var list = new List<GameObject> { c, new GameObject("EasyTouch") };
                list[1].AddComponent<EasyTouch>();
                // The objects are activated inside the builder, so they wake during the scene load
                // with their fields already set.
                foreach (GameObject go in objects) { go.SetActive(true); list.Add(go); }
                return list;
            });
        }

        // An inactive object with a square 2D collider (fields are set before Awake, as in a scene).
        static GameObject Obj(string name, float x, float y, float size = 100, Transform parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            // The parent is set with worldPositionStays false and the position is set in world
            // space afterwards, so x and y are world coordinates even under a moved parent.
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = new Vector3(x, y, 0);
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        static GamepadButton Pad(GameObject go, string action)
        {
            GamepadButton b = go.AddComponent<GamepadButton>();
            b.ActionName = action;
            return b;
        }

        // The first button press activates the gamepad, as a player does it.
        static void Activate() { Press("Menu"); }

        // A button pressed and released; then the frames of the click lock a gamepad click sets.
        static void Press(string action)
        {
            ReInput.StandInPress(action);
            StandIn.Frame(2);
            ReInput.StandInRelease(action);
            // Two frames with the button held let the press register; the eight frames after
            // release outlast the click lock.
            StandIn.Frame(8);
        }

        static void Stick(string axis, float value, float seconds)
        {
            ReInput.StandInSetAxis(axis, value);
            StandIn.Run(seconds);
            ReInput.StandInSetAxis(axis, 0f);
            // The axis is zeroed after the given time, and two more frames let the movement
            // settle.
            StandIn.Frame(2);
        }

        [Fact]
        public void TheOnScreenKeyboardOpenedByGamepadTypesTheKeysWalkedToAndTheNewProfileTakesTheName()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var field = new GameObject("Name");
            field.SetActive(false);
            field.AddComponent<UILabel>();
            field.AddComponent<UIInput>();
            var prefabs = new GameObject("Prefabs"); // a prefab: never active itself
            prefabs.SetActive(false);
            // The tag lets the test find the opened keyboard later; FindGameObjectWithTag returns
            // only active objects, while this one stays inside the inactive Prefabs object.
            var keyboard = new GameObject("Keyboard") { tag = "VirtualKeyboard" };
            keyboard.transform.SetParent(prefabs.transform, false);
            keyboard.AddComponent<VirtualKeyboard.CanvasKeyboard>();
            var keys = new GameObject("Keys");
            keys.transform.SetParent(keyboard.transform, false);
            keys.AddComponent<CanvasKeyboardController>();
            var selector = new GameObject("Selector");
            selector.transform.SetParent(keyboard.transform, false);
            var padKeys = selector.AddComponent<GamepadKeyboard>();
            padKeys.KeyboarbASCII = keys.AddComponent<VirtualKeyboard.CanvasKeyboardASCII>();
            padKeys.MoveLeftActionName = "KeyLeft"; padKeys.MoveRightActionName = "KeyRight";
            padKeys.MoveUpActionName = "KeyUp"; padKeys.MoveDownActionName = "KeyDown"; padKeys.EnterActionName = "KeyEnter";
            var show = Obj("ShowKeyboard", 0, 200);
            var showButton = show.AddComponent<ZENNOTO.boButtonShowKeyboard>();
            showButton.KeyboardPrefab = keyboard; showButton.InputObject = field;
            // The selector's ControlButton is the pad button on the show object, tied to the
            // Keyboard action.
            padKeys.ControlButton = Pad(show, "Keyboard");
            var ok = Obj("OK", 0, -200);
            ok.AddComponent<ZENNOTO.boNewProfile>().ProfileNameObject = field;
            Pad(ok, "Confirm");
            Room(field, show, ok);
            Activate();
            Press("Keyboard");
            Assert.NotNull(GameObject.FindGameObjectWithTag("VirtualKeyboard"));
            // Each move press shifts the CanvasKeyboardController selection one step, clamped at
            // the layout's edges, and each KeyEnter types the selected key; three enters give
            // three letters.
            foreach (string key in new[] { "KeyDown", "KeyRight", "KeyEnter", "KeyRight", "KeyEnter", "KeyLeft", "KeyLeft", "KeyEnter" })
                Press(key);
            Assert.Equal("WEQ", field.GetComponent<UILabel>().text);
            Press("Confirm");

            // Confirm on the OK button makes the typed name the selected profile.
            Assert.Equal("WEQ", Profile.GetSelectedProfile());
        }

        [Fact]
        public void GamepadOnlyObjectsShowAndMouseOnlyOnesHideWhileTheGamepadIsActiveAndBack()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject padHint = Obj("PadHint", 0, 0), mouseHint = Obj("MouseHint", 0, 0);
            padHint.AddComponent<GamepadObject>();
            mouseHint.AddComponent<NonGamepadObject>();
            GameObject mouseBar = Obj("MouseInventory", 0, 0), padBar = Obj("GamepadInventory", 0, 0);
            var state = Obj("InventoryState", 0, 0).AddComponent<ZENNOTO.boRewiredInventoryState>();
            state.MouseInventory = mouseBar; state.GamepadInventory = padBar;
            var turn = Obj("TurnButton", 0, 0).AddComponent<mgRotationButton>();
            state.gameObject.AddComponent<mgRotationGamepadFeautures>().RotationButtons.Add(turn);
            Room(padHint, mouseHint, mouseBar, padBar, state.gameObject, turn.gameObject);
            StandIn.Frame();
            // Before activation the order pad hint, mouse hint, mouse bar, pad bar reads off, on,
            // on, off.
            Assert.Equal(new[] { false, true, true, false }, new[] { padHint.activeSelf, mouseHint.activeSelf, mouseBar.activeSelf, padBar.activeSelf });

            Activate();
            Assert.Equal(new[] { true, false, false, true }, new[] { padHint.activeSelf, mouseHint.activeSelf, mouseBar.activeSelf, padBar.activeSelf });
            Assert.False(turn.gameObject.activeSelf);
            // A mouse move is expected to switch back from the gamepad after two frames.
            StandIn.MouseMove(new Vector2(300, 300));
            StandIn.Frame(2);

            Assert.Equal(new[] { false, true, true, false }, new[] { padHint.activeSelf, mouseHint.activeSelf, mouseBar.activeSelf, padBar.activeSelf });
            Assert.True(turn.gameObject.activeSelf);
        }

        [Fact]
        public void ADraggableSliderMovesWithTheStickOnlyWhileTheClickHoldsItUnderTheCursor()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var volume = Obj("Volume", 0, 0, 200);
            var slider = volume.AddComponent<UISlider>();
            slider.value = 0.2f;
            var pad = volume.AddComponent<GamepadSliderDragable>();
            // The slider's own 200-unit collider at the origin sits under the gamepad cursor's
            // start, so it is the zone the click must hold.
            pad.OverZone = volume.AddComponent<GestureObjectBase>();
            pad.MoveActionName = "SliderMove";
            Room(volume);
            Activate();

            Stick("SliderMove", 0.5f, 0.5f);
            // Without the click held, the stick leaves the value at 0.2.
            Assert.Equal(0.2f, slider.value, 3);
            ReInput.StandInPress("CursorClick");
            Stick("SliderMove", 0.5f, 0.5f);
            // With CursorClick held the value moves to about 0.7; precision 1 compares after
            // rounding to one decimal place.
            Assert.Equal(0.7f, slider.value, 1);
            ReInput.StandInRelease("CursorClick");
            StandIn.Frame(2);
            Stick("SliderMove", -0.5f, 0.5f);

            // After release, the stick pushed the other way leaves the value where it was.
            Assert.Equal(0.7f, slider.value, 1);
        }
    

        static advInventoryItem Item(string name)
        {
            advInventoryItem item = ScriptableObject.CreateInstance<advInventoryItem>();
            // TotalCount 1 means one piece completes the item; Catalogue registers it with the
            // inventory manager as the editor would.
            item.Name = name; item.TotalCount = 1; item.ItemPrefab = new GameObject(name + "Icon").transform;
            Level.Catalogue(advInventoryManager.GetInstance(), "SerializedItems", new[] { item });
            return item;
        }

        // The player's items in the gamepad inventory bar (three slots, its selection zone over them) with a
        // "next" button on the InventoryNext action, in the level with the objects; the gamepad activated.
        static advInventoryVisual_Gamepad Bar(List<advInventoryItem> items, params object[] objects)
        {
            // Items are given to the player before the bar exists, so it is filled when it wakes.
            items.ForEach(item => advInventoryManager.AddPlayerItem(item));
            var go = new GameObject("Inventory");
            go.SetActive(false);
            go.transform.position = new Vector3(-4f, -4f, 0f);
            // At scale 0.01 the bar's local units are hundredths of a world unit, so the 340x100
            // zone spans 3.4 by 1 world units.
            go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            var bar = go.AddComponent<advInventoryVisual_Gamepad>();
            bar.Inventory = advInventoryManager.GetInstance();
            // 340 = 3 × 100 + 2 × 20, the width of three slots and their two gaps; the zone's x of
            // 120 is one slot plus one gap.
            bar.ItemSize = new Vector2(100, 100); bar.DistanceBetweenItems = 20; bar.NumberOfVisibleItems = 3;
            var zone = new GameObject("Selected");
            zone.transform.SetParent(go.transform, false);
            zone.transform.localPosition = new Vector3(120, 0, 0);
            (bar.ZoneSelectedItem = zone.AddComponent<BoxCollider2D>()).size = new Vector2(340, 100);
            var next = new GameObject("PadNext");
            next.SetActive(false);
            next.AddComponent<advInventoryNextButtonGamepad>().InventoryVisual = bar;
            Pad(next, "InventoryNext");
            // The bar and its next button are appended after the caller's objects.
            var all = new List<object>(objects) { go, next };
            Level.Load("Hall", all.ToArray());
            Activate();
            return bar;
        }

        /// <summary>
        /// Each press is followed by 0.3 s so the bar can move before the next.
        /// </summary>
        static void Next(int times) { for (int i = 0; i < times; i++) { Press("InventoryNext"); StandIn.Run(0.3f); } }

        [Fact]
        public void TheGamepadPagesTheInventoryBarToAnItemAndDropsItOnTheZoneUnderTheCursor()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var items = new List<advInventoryItem> { Item("Key"), Item("Coin"), Item("Ring"), Item("Map") };
            advAction open = Level.Action("OpenChest");
            open.UseItem = items[3];
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { open });
            var bar = Bar(items, Level.Spot(open, 0f));

            Next(3);
            Assert.Same(items[3], bar.GetSelectedItem().InventoryItem);
            // With four items and three visible slots, reaching the fourth item (index 3) is
            // expected to scroll the bar by one, saved as Shift 1.
            Assert.Equal(3, Profile.LoadLocalVar<int>("SelectedItemIndex_Gamepad", "Inventory_gamepad"));
            Assert.Equal(1, Profile.LoadLocalVar<int>("Shift", "Inventory_gamepad"));
            // DropItem uses the spot at x 0, which lies under the cursor's starting point.
            Press("DropItem");

            Assert.True(open.GetExecuted());
            // A successful drop consumes the item.
            Assert.False(advInventoryManager.LoadPlayerHaveItem(items[3]));
        }

        [Fact]
        public void TheGamepadSelectionStaysOnItsItemWhenTheBarIsShownAgainWithANewItem()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var items = new List<advInventoryItem> { Item("Key"), Item("Coin"), Item("Ring"), Item("Map"), Item("Lamp") };
            var bar = Bar(items);
            Next(3);
            Assert.Same(items[3], bar.SelectedItem.InventoryItem);

            bar.gameObject.SetActive(false);
            advInventoryManager.AddPlayerItem(Item("Rope"));
            bar.gameObject.SetActive(true);
            // The bar is re-shown with a sixth item, and two frames let it rebuild before the
            // selection is checked.
            StandIn.Frame(2);

            Assert.Equal("Map", bar.SelectedItem.InventoryItem.Name);
            Assert.Equal("Map", bar.GetSelectedItem().InventoryItem.Name);
        }
    
        // A swap piece on its place, taken under the gamepad cursor with one button and put on another with a second.
        static mgSwapItemPlace SwapPlace(mgSwapController game, string name, float x)
        {
            var placeGo = new GameObject(name + "Place");
            placeGo.SetActive(false);
            placeGo.transform.position = new Vector3(x, 0, 0);
            GameObject go = Obj(name, x, 0, 120, placeGo.transform);
            // The piece is active but its place is not, so both wake together when the room loads.
            go.SetActive(true);
            go.AddComponent<DragableObject>();
            var place = placeGo.AddComponent<mgSwapItemPlace>();
            place.Item = go.AddComponent<mgSwapItem>();
            var pad = go.AddComponent<mgSwapItem_Gamepad>();
            pad.TakeActionName = "Take"; pad.PutActionName = "Put"; pad.SwapController = game;
            return place;
        }

        [Fact]
        public void TheGamepadTakesASwapPieceUnderItsCursorAndPutsItOnAnotherAndTheSwapWins()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var game = Obj("Swap", 0, 300).AddComponent<mgSwapController>();
            mgSwapItemPlace a = SwapPlace(game, "Sun", 0), b = SwapPlace(game, "Moon", 160);
            mgSwapItem sun = a.Item, moon = b.Item;
            // Each piece's target is the other's place, so one swap wins the game.
            sun.TargetPlace = b; moon.TargetPlace = a;
            game.Items = new List<mgSwapItem> { sun, moon };
            Room(game.gameObject, a.gameObject, b.gameObject);
            game.StartMinigame();
            Activate();

            // Put with nothing taken must leave the selection empty.
            Press("Put");
            Assert.Null(game.SelectedItem);
            Press("Take");
            Assert.Same(sun, game.SelectedItem);
            // Half a second of full right stick carries the cursor from the sun at x 0 towards the
            // moon at x 160.
            Stick("CursorMoveRight", 1f, 0.5f);
            Press("Put");
            // The 0.6 s gives the swap time to move both pieces.
            StandIn.Run(0.6f);

            Assert.Equal(160f, sun.transform.position.x, 1);
            Assert.Equal(0f, moon.transform.position.x, 1);
            Assert.True(game.IsInWinState());
        }
    
        [Fact]
        public void AJigsawPieceHeldByTheGamepadClickFollowsTheStickWithAPutIconAndSnapsToItsPlace()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject puzzle = Obj("Puzzle", 0, 0, 1);
            var game = puzzle.AddComponent<PuzzleController>();
            // The 700-unit board is the drop zone under every position the piece passes.
            Obj("Board", 0, 0, 700, puzzle.transform).AddComponent<DropZone>().gameObject.SetActive(true);
            GameObject go = Obj("Piece", 160, 0, 60, puzzle.transform);
            go.SetActive(true);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<DragableObject>();
            var piece = go.AddComponent<PuzzlePiece>();
            piece.StartPosition = new GameObject("Start").transform;
            // The start position sits at the puzzle's origin, so starting the game is expected to
            // move the piece from x 160 to x 0.
            piece.StartPosition.SetParent(puzzle.transform, false);
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var icon = new GameObject("PutIcon").AddComponent<GamepadZoneIcon>();
            icon.transform.SetParent(prefabs.transform, false);
            icon.ShowWhenCursorHided = true;
            go.AddComponent<MovingObject_Gamepad>().PutIconPrefab = icon;
            game.MovingObjects = new List<MovingObject> { piece };
            // An empty restriction list places no limit on where the piece moves.
            game.MoveRestriction = new List<Collider2D>();
            Room(puzzle);
            game.StartMinigame();
            Activate();
            Assert.Equal(0f, go.transform.position.x);

            ReInput.StandInPress("CursorClick");
            ReInput.StandInSetAxis("CursorMoveRight", 1f);
            StandIn.Run(0.5f);
            ReInput.StandInSetAxis("CursorMoveRight", 0f);
            StandIn.Frame(2);
            // Dragged right for half a second, the piece lands between 130 and 190, with the put
            // icon shown.
            Assert.InRange(go.transform.position.x, 130f, 190f);
            Assert.NotNull(Object.FindObjectOfType<GamepadZoneIcon>());
            ReInput.StandInRelease("CursorClick");
            StandIn.Run(0.5f);

            // After release it is expected to snap to exactly 160, its place; the icon goes and
            // the puzzle is won.
            Assert.Equal(new Vector3(160, 0, 0), go.transform.position);
            Assert.Null(Object.FindObjectOfType<GamepadZoneIcon>());
            Assert.True(game.IsInWinState());
        }
    
        [Fact]
        public void AHotSpotThatWantsAnItemPromptsWithTheSelectedItemWhichFollowsTheSelectionAndGoesWithTheGamepad()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var items = new List<advInventoryItem> { Item("Key"), Item("Coin") };
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var prompt = new GameObject("UsePrompt").AddComponent<GamepadZoneIcon>();
            prompt.transform.SetParent(prefabs.transform, false);
            (prompt.InventoryItemPlace = new GameObject("ItemPlace").transform).SetParent(prompt.transform, false);
            (prompt.UseItemIcon = new GameObject("Use")).transform.SetParent(prompt.transform, false);
            // The prompt becomes the gamepad icon of the cursor used over spots that want an item.
            CursorsManager.GetCursor("ItemAction").GamepadIcon = prompt;
            advAction open = Level.Action("OpenChest");
            open.UseItem = items[1];
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { open });
            var bar = Bar(items, Level.Spot(open, 0f));
            // Two frames after the bar loads let the prompt appear over the spot under the cursor.
            StandIn.Frame(2);

            GamepadZoneIcon shown = Object.FindObjectOfType<GamepadZoneIcon>();
            Assert.True(shown.UseItemIcon.activeSelf);
            // Only the selected item's visual is expected to carry an extra child; one Next moves
            // it from Key to Coin.
            Assert.Equal(1, bar.GetVisualItem(items[0]).transform.childCount);
            Next(1);
            Assert.Equal(0, bar.GetVisualItem(items[0]).transform.childCount);
            Assert.Equal(1, bar.GetVisualItem(items[1]).transform.childCount);
            StandIn.MouseMove(new Vector2(300, 300));
            StandIn.Frame(2);

            // When the mouse takes over, the prompt goes and the child is removed from Coin.
            Assert.Null(Object.FindObjectOfType<GamepadZoneIcon>());
            Assert.Equal(0, bar.GetVisualItem(items[1]).transform.childCount);
        }

        [Fact]
        public void DroppingAPartlyCollectedItemByGamepadOnlyShowsTheWrongHintUntilTheLastPartIsIn()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            advInventoryItem map = Item("Map");
            // The map needs two parts, but the player holds only one at first.
            map.TotalCount = 2;
            advAction open = Level.Action("OpenChest");
            open.UseItem = map;
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { open });
            var bar = Bar(new List<advInventoryItem> { map }, Level.Spot(open, 0f));
            // The hint prefab is set after the bar loads; Instantiate names its copy with the
            // "(Clone)" suffix the test looks for.
            gzApplication.AdventureParams.WrongHintEffectPrefab = new GameObject("WrongHint").AddComponent<gzEffect>();

            Press("DropItem");
            Assert.False(open.GetExecuted());
            Assert.NotNull(GameObject.Find("WrongHint(Clone)"));
            advInventoryManager.AddPlayerItem(map);
            // The 0.6 s passes before the second drop.
            StandIn.Run(0.6f);
            Press("DropItem");

            Assert.True(open.GetExecuted());
            Assert.False(advInventoryManager.LoadPlayerHaveItem(map));
        }
    
        [Fact]
        public void TheGamepadColourButtonsStepTheBrushThroughThePaintJarsWrappingAtBothEnds()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject painting = Obj("Painting", 0, 0);
            var game = painting.AddComponent<MothersPaintingMinigameController>();
            var brush = Obj("Brush", 0, -200, 10, painting.transform).AddComponent<PaintingBrush>();
            brush.BrushSprite = brush.gameObject.AddComponent<tk2dSprite>();
            var selector = painting.AddComponent<PaintSelector_Gamepad>();
            selector.Controller = game; selector.Brush = brush;
            selector.PrevColor_ActionName = "PrevColor"; selector.NextColor_ActionName = "NextColor";
            foreach (Color c in new[] { Color.red, Color.blue, Color.green })
            {
                selector.PaintJars.Add(new GameObject("Jar").AddComponent<PaintingJar>());
                // The jars hold red, blue and green in that order.
                selector.PaintJars[selector.PaintJars.Count - 1].MyColor = c;
            }
            brush.gameObject.SetActive(true);
            Room(painting);
            Activate();

            var seen = new List<Color>();
            foreach (string action in new[] { "PrevColor", "NextColor", "NextColor", "PrevColor" })
            {
                Press(action);
                seen.Add(brush.GetColor());
            }

            // Starting on red (index 0): Prev wraps to green (2), Next wraps to red (0), Next
            // gives blue (1), Prev gives red again.
            Assert.Equal(new[] { Color.green, Color.red, Color.blue, Color.red }, seen);
            Assert.Equal(Color.red, game.CurrentColor);
        }
    
        [Fact]
        public void TheJoystickSampleMovesItsCharacterWithTheStickAndFiresABulletToTheRight()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var bullet = new GameObject("Bullet");
            bullet.transform.SetParent(prefabs.transform, false);
            bullet.AddComponent<Rigidbody>();
            var hero = new GameObject("Hero");
            hero.SetActive(false);
            var sample = hero.AddComponent<TestJoystick>();
            sample.JoystickLayout = "Player0"; sample.bulletPrefab = bullet;
            Room(hero);

            Stick("Move Horizontal", 1f, 1f);
            // A second of full right stick is expected to move the hero about three units.
            Assert.InRange(hero.transform.position.x, 2.9f, 3.2f);
            Press("Fire");

            Rigidbody shot = GameObject.Find("Bullet(Clone)").GetComponent<Rigidbody>();
            // The bullet is expected to spawn one unit right of the hero and fly right at 15 units
            // per second.
            Assert.Equal(hero.transform.position.x + 1, shot.transform.position.x, 3);
            Assert.Equal(new Vector3(15, 0, 0), shot.velocity);
        }
    
        [Fact]
        public void AButtonUnderTheGamepadCursorShowsItsIconWhichFlashesWhenTheClickClosesTheKeyboard()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var icon = new GameObject("PadIcon").AddComponent<GamepadZoneIcon>();
            icon.transform.SetParent(prefabs.transform, false);
            var face = new GameObject("Face");
            face.transform.SetParent(icon.transform, false);
            face.AddComponent<tk2dSprite>();
            face.AddComponent<GamepadIcon_PressEffect>().ColorPressed = Color.red;
            var cursor = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            cursor.GamepadIcon = icon;
            // The keyboard is only tagged, not parented; the click should destroy it, and Unity's
            // overloaded == then compares it equal to null.
            GameObject close = Obj("CloseKeyboard", 0, 0), keyboard = new GameObject("Keyboard") { tag = "VirtualKeyboard" };
            close.AddComponent<ZENNOTO.boButtonCloseKeyboard>();
            (Pad(close, "").OverZone = close.AddComponent<GestureObjectBase>()).OverCursor = cursor;
            Room(close);
            Activate();
            // FindObjectOfType skips inactive objects, so the sprite found is the shown icon's
            // face, not the one in Prefabs; it starts white.
            Assert.Equal(Color.white, Object.FindObjectOfType<tk2dSprite>().color);

            ReInput.StandInPress("CursorClick");
            StandIn.Frame(2);
            ReInput.StandInRelease("CursorClick");
            StandIn.Frame(3);
            // The face turns red on the click and is expected to be white again 0.2 s later.
            Assert.Equal(Color.red, Object.FindObjectOfType<tk2dSprite>().color);
            Assert.True(keyboard == null);
            StandIn.Run(0.2f);

            Assert.Equal(Color.white, Object.FindObjectOfType<tk2dSprite>().color);
        }
    
        [Fact]
        public void AGamepadButtonShowsTheSceneListsIconForItsJoystickButtonAtTheCloseZoneCorner()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            // The connected joystick maps the CloseZoom action to its element "B".
            ReInput.StandInConnectJoystick("Pad", ("CloseZoom", "B"));
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var icon = new GameObject("CloseIcon").AddComponent<ZENNOTO.boRewiredIcon_CloseZoom>();
            icon.transform.SetParent(prefabs.transform, false);
            var icons = new GameObject("Icons");
            icons.AddComponent<GamepadIconsList>().DefaultIconTK2D = icon;
            GameObject close = Obj("Close", 300, 200);
            close.tag = "ButtonCloseZoom";
            Pad(close, "CloseZoom");
            Room(icons, close);
            Activate();

            // The close button at (300,200) with a 100-unit collider has its corner at (300 + 50,
            // 200 - 50) = (350,150), where the icon is expected.
            Assert.Equal(new Vector3(350, 150, 0), GameObject.Find("CloseIcon(Clone)").transform.position);
        }

        [Fact]
        public void TheInventoryScrollButtonClosesTheScrollTutorialInTheGateScene()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            HudTests.Tut("InventoryList");
            // The saved flag marks the scroll tutorial as already shown in Gate_Gate.
            Profile.SaveLocalVar("bInventoryScrollTutorialShown", true, "Gate_Gate");
            GameObject scroll = Obj("Scroll", 0, 300);
            scroll.AddComponent<ZENNOTO.boGamepadInventoryScrollBtn>();
            Pad(scroll, "InventoryScroll");
            Room(scroll, Obj("Gate", 0, 0).AddComponent<ZENNOTO.boGateGate>().gameObject);
            Activate();
            // The InventoryList tutorial is started by hand, so the scroll button's press is what
            // must end it.
            TutorialsManager.GetInstance().TutorialStart("InventoryList");
            Press("InventoryScroll");

            Assert.False(TutorialsManager.GetInstance().IsTutorialStarted());
        }

        [Fact]
        public void ARotationPieceHeldByTheGamepadClickTurnsAsTheCursorCirclesAndAlignsOnRelease()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            // The wheel's 200-unit collider at x -60 covers the origin, where the gamepad cursor
            // starts.
            GameObject go = Obj("Wheel", -60, 0, 200);
            var rotate = go.AddComponent<RotateObject>();
            rotate.RotationStep = new Vector3(0, 0, 90); rotate.RotationByClick = false;
            go.AddComponent<mgRotationItem>().RandomRotation = false;
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            var icon = new GameObject("MoveIcon").AddComponent<GamepadZoneIcon>();
            icon.transform.SetParent(prefabs.transform, false);
            var pad = go.AddComponent<mgRotationItemByDrag_Gamepad>();
            pad.MoveIconPrefab = icon; pad.PressActionName = "CursorClick";
            Room(go);
            Activate();

            ReInput.StandInPress("CursorClick");
            ReInput.StandInSetAxis("CursorMoveUp", 1f);
            StandIn.Run(0.5f);
            ReInput.StandInSetAxis("CursorMoveUp", 0f);
            StandIn.Frame(2);
            // Moving the cursor up for half a second is expected to turn the wheel 60 to 80
            // degrees, with the move icon shown.
            Assert.InRange(go.transform.localEulerAngles.z, 60f, 80f);
            Assert.NotNull(Object.FindObjectOfType<GamepadZoneIcon>());
            ReInput.StandInRelease("CursorClick");
            StandIn.Run(1f);

            // On release it aligns to the 90-degree step, and the icon is removed.
            Assert.Equal(90f, go.transform.localEulerAngles.z, 1);
            Assert.Null(Object.FindObjectOfType<GamepadZoneIcon>());
        }
    }
}
