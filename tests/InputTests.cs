// Tests of the input: taps, drags and hover through EasyTouch, TouchManager and the GestureManager; the
// gamepad (Rewired) through the GamepadManager, its buttons and the gamepad cursor; the player's cursor.
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using PRIRATIX;
using Rewired;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InputTests
    {
        /// <summary>
        /// Camera made by the most recent Cam call; Scr and the direct WorldToScreenPoint calls
        /// read it, so they only work once a Scene or SceneAt call has built that camera.
        /// </summary>
        static Camera cam;

        // A scene camera (1 world unit = 1 pixel, the screen centred on `at`) and EasyTouch, as a scene holds them.
        static GameObject Cam(Vector2 at)
        {
            var c = new GameObject("Camera");
            // The camera sits at z = -10 so that objects at z = 0 are in front of it.
            c.transform.position = new Vector3(at.x, at.y, -10);
            cam = c.AddComponent<Camera>();
            cam.orthographic = true;
            // Half the screen height as the orthographic size maps one world unit to one pixel.
            // With the camera at the origin, a world point (x, y) lands at the screen centre
            // shifted by (x, y).
            cam.orthographicSize = Screen.height / 2f;
            // EasyTouch goes into the same scene as the camera, so each scene built here has one.
            new GameObject("EasyTouch").AddComponent<EasyTouch>();
            return c;
        }

        // An inactive object with a square 2D collider: components get their fields before Awake, as in a scene.
        static GameObject Obj(string name, float x, float y, float size = 80)
        {
            var go = new GameObject(name);
            // Deactivating before adding components delays their Awake until SceneAt activates the
            // object. The fields that tests set after Obj are then already in place when Awake
            // runs.
            go.SetActive(false);
            go.transform.position = new Vector3(x, y, 0);
            // The collider is the object's hit area, centred on its position and `size` pixels
            // wide. The default of 80 spans 40 pixels on each side.
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        /// <summary>
        /// Converts the object's current world position, not the one it was built with. After a
        /// drag has moved the object, Scr returns the new point.
        /// </summary>
        static Vector2 Scr(GameObject go) { return cam.WorldToScreenPoint(go.transform.position); }

        // Loads a scene of the camera and the objects; its loading creates the singletons (TouchManager, GamepadManager...).
        static void Scene(params GameObject[] objects) { SceneAt(Vector2.zero, objects); }

        static void SceneAt(Vector2 camera, params GameObject[] objects)
        {
            // The loader activates every object just before handing the list over. Components
            // added before this point therefore wake with their fields already set.
            GameHost.LoadScene("Room", () =>
            {
                var list = new List<GameObject> { Cam(camera) };
                foreach (GameObject go in objects) { go.SetActive(true); list.Add(go); }
                return list;
            });
        }

        // A three-page changer (not saved) and a "next page" button object for it, both inactive.
        static PageChange Pages(out GameObject book, out GameObject next, float x = 0, float y = 300)
        {
            book = new GameObject("book");
            // The book stays inactive so that PageChange wakes with NumPages and SaveCurrentPage
            // already set. SaveCurrentPage = false keeps CurrentPage at 0 at the start of each
            // test.
            book.SetActive(false);
            var pages = book.AddComponent<PageChange>();
            pages.NumPages = 3;
            pages.SaveCurrentPage = false;
            // The button is 100 pixels square, centred at (x, y). The default (0, 300) places it
            // above the screen centre, away from the other test objects.
            next = Obj("next", x, y, 100);
            next.AddComponent<PageChange_ButtonNext>().PageChanger = pages;
            return pages;
        }

        // A gamepad enabled in the settings, activated by a first button press as a player does it.
        static void ActivateGamepad()
        {
            // Two frames held and two frames released give the managers time to see both the press
            // and the release.
            ReInput.StandInPress("Menu");
            StandIn.Frame(2);
            ReInput.StandInRelease("Menu");
            StandIn.Frame(2);
        }

        [Fact]
        public void ATapOnAClickableObjectReachesItsClickHandler()
        {
            GameHost.Boot();
            // The chest's hit area spans x 60 to 140 and y 10 to 90. The wall at x = -300 is far
            // from it, so a tap on the chest cannot land on the wall.
            var chest = Obj("chest", 100, 50);
            var clicked = new List<ClickableObject>();
            chest.AddComponent<ClickableObject>().OnClick += o => { clicked.Add(o); return true; };
            Scene(chest, Obj("wall", -300, 0));

            StandIn.Click(Scr(chest));
            StandIn.Frame();

            // The list holds exactly one entry, so the single tap reached the chest's handler
            // once.
            Assert.Equal(new[] { chest.GetComponent<ClickableObject>() }, clicked);
        }

        [Fact]
        public void ADraggedObjectDroppedOnItsZoneIsAcceptedThereAndReturnsHome()
        {
            GameHost.Boot();
            // The key's hit area is 40 pixels square, centred at x = -200. The door's is 120
            // square, spanning x 140 to 260, so a release at x = 200 falls inside the door.
            var key = Obj("key", -200, 0, 40);
            var drag = key.AddComponent<DragableObject>();
            var door = Obj("door", 200, 0, 120);
            var dropped = new List<DragableObject>();
            door.AddComponent<DropZone>().OnDrop += (o, z) => { dropped.Add(o); return true; };
            Scene(key, door);

            StandIn.MouseMove(Scr(key));
            StandIn.MouseDown();
            StandIn.Frame();
            // Twenty steps of 20 world units move the pointer from x = -180 to x = 200, one frame
            // each.
            for (int x = -180; x <= 200; x += 20)
            {
                StandIn.MouseMove(cam.WorldToScreenPoint(new Vector3(x, 0, 0)));
                StandIn.Frame();
            }
            Assert.True(drag.DragStarted);
            // The check accepts 150 to 200 because the key may trail the pointer's last position.
            Assert.InRange(key.transform.position.x, 150f, 200f);
            StandIn.MouseUp();
            StandIn.Frame();

            Assert.Equal(new[] { drag }, dropped);
            Assert.False(drag.DragStarted);
            // After the drop is accepted, the key is back at its start of x = -200, to one decimal
            // place.
            Assert.Equal(-200f, key.transform.position.x, 1);
        }

        [Fact]
        public void ATapLiftsAnInventoryItemThatFollowsTheMouseUntilATapOnAZoneDropsIt()
        {
            GameHost.Boot();
            // Unlike the key, the coin also carries an advInventoryItemVisual. For the coin a tap,
            // not a held drag, starts carrying it.
            var coin = Obj("coin", -200, -100, 40);
            coin.AddComponent<Adv.advInventoryItemVisual>();
            var drag = coin.AddComponent<DragableObject>();
            var slot = Obj("slot", 250, 100, 120);
            var dropped = new List<DragableObject>();
            slot.AddComponent<DropZone>().OnDrop += (o, z) => { dropped.Add(o); return true; };
            Scene(coin, slot);

            StandIn.Click(Scr(coin));
            // Running 0.6 s of frames after the tap lets the tap settle before IsClickClick is
            // checked.
            StandIn.Run(0.6f);
            Assert.True(drag.IsClickClick);
            StandIn.MouseMove(Scr(slot));
            StandIn.Frame();
            // Moving the pointer alone carries the coin to x = 250, the slot's centre. Nothing is
            // dropped until the next tap.
            Assert.Equal(250f, coin.transform.position.x, 1);
            Assert.Empty(dropped);
            StandIn.Click(Scr(slot));
            StandIn.Frame();

            Assert.Equal(new[] { drag }, dropped);
            Assert.False(drag.DragStarted);
        }

        [Fact]
        public void AScreenZoomedToItsRectIsPannedByDragOnlyWithinItsBounds()
        {
            GameHost.Boot();
            var hall = Obj("hall", 640, 360);
            // The hall is resized to fill the whole 1280 × 720 area around its centre (640, 360),
            // where the camera also looks.
            hall.GetComponent<BoxCollider2D>().size = new Vector2(1280, 720);
            // SetReturnBack(false) keeps the hall where a drag leaves it instead of moving it
            // back.
            hall.AddComponent<DragableObject>().SetReturnBack(false);
            hall.AddComponent<ZoomableObject>();
            var rect = new GameObject("rect");
            rect.transform.SetParent(hall.transform, false);
            var zoom = hall.AddComponent<ZoomableScreen>();
            // The zoom rect is a child collider half the hall's width and height. Fitting it to
            // the view doubles the hall, which the scale check expects.
            zoom.InitialZoomRect = rect.AddComponent<BoxCollider2D>();
            zoom.InitialZoomRect.size = new Vector2(640, 360);
            hall.AddComponent<MovableScreen>();
            SceneAt(new Vector2(640, 360), hall);
            StandIn.Frame();
            // Expected scale: 1280 / 640 = 2.
            Assert.Equal(2f, hall.transform.localScale.x);

            Swipe(new Vector2(640, 360), new Vector2(840, 260)); // the drag takes hold at the swipe's first step
            // The swipe is five steps of (40, -20). Only the last four move the hall: 640 + 4 × 40
            // = 800 and 360 - 4 × 20 = 280.
            Assert.Equal(new Vector3(800, 280, 0), hall.transform.position);
            // Four steps of 160 would move the hall 640 to the right, from x = 800 to 1440.
            Swipe(new Vector2(400, 360), new Vector2(1200, 360));

            // At scale 2 the hall is 2560 wide. Its centre can range from 0 to 1280 while the hall
            // still covers the view, so x stops at 1280. The unclamped y of 280 is left as it was.
            Assert.Equal(new Vector3(1280, 280, 0), hall.transform.position);
        }

        [Fact]
        public void AGamepadButtonPressClicksTheButtonOnItsObject()
        {
            GameHost.Boot();
            // Gamepad tests turn the setting on before Scene, so the settings are in place when
            // the scene's singletons are created.
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject book, next;
            PageChange pages = Pages(out book, out next);
            var pad = next.AddComponent<GamepadButton>();
            pad.ActionName = "NextPage";
            pad.ClickType = GamepadButton.InputEventType.Press;
            Scene(book, next);

            ActivateGamepad();
            // After ActivateGamepad, GamepadManager reports the gamepad as enabled. The NextPage
            // press that follows goes to an active gamepad.
            Assert.True(GamepadManager.Instance.IsGamepadEnabled);
            ReInput.StandInPress("NextPage");
            // The action is held for three frames before release, which is long enough for a
            // Press-type button to fire.
            StandIn.Frame(3);
            ReInput.StandInRelease("NextPage");
            StandIn.Frame();

            // One click of the next button moves the page from 0 to 1.
            Assert.Equal(1, pages.CurrentPage);
        }

        [Fact]
        public void APressAndHoldButtonClicksOnlyWhenHeldForItsTime()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject book, next;
            PageChange pages = Pages(out book, out next);
            var hold = next.AddComponent<GamepadPressAndHoldButton>();
            hold.ActionName = "Skip";
            Scene(book, next);
            ActivateGamepad();

            ReInput.StandInPress("Skip");
            // A hold of 0.8 s followed by a release must not click.
            StandIn.Run(0.8f);
            ReInput.StandInRelease("Skip");
            StandIn.Run(1f);
            // A full second released between the holds keeps the second press separate from the
            // first.
            Assert.Equal(0, pages.CurrentPage);
            ReInput.StandInPress("Skip");
            // A hold of 1.1 s clicks. The button's default hold time therefore lies between 0.8 s
            // and 1.1 s.
            StandIn.Run(1.1f);

            Assert.Equal(1, pages.CurrentPage);
        }

        [Fact]
        public void AGamepadSliderMovesWithItsAxisAction()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var volume = Obj("volume", 0, 0, 200);
            var slider = volume.AddComponent<UISlider>();
            slider.value = 0.2f;
            var pad = volume.AddComponent<GamepadSlider>();
            pad.ActionName = "Volume";
            // NeedOver = false lets the slider react to its axis without the cursor being over it.
            pad.NeedOver = false;
            Scene(volume);
            ActivateGamepad();

            ReInput.StandInSetAxis("Volume", 0.5f);
            // The axis is held at 0.5 for one second.
            StandIn.Run(1f);
            ReInput.StandInSetAxis("Volume", 0f);
            StandIn.Frame();

            // 0.2 + 0.5 for the second of input gives 0.7. The check compares to one decimal
            // place.
            Assert.Equal(0.7f, slider.value, 1);
        }

        // A gamepad buttons menu of "prev" (its NGUI button off if asked) and "next", stepped twice with the stick.
        static PageChange SteppedMenu(out GameObject prev, out GameObject next, bool prevOff = false)
        {
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject book;
            PageChange pages = Pages(out book, out next);
            prev = Obj("prev", 0, -300, 100);
            prev.AddComponent<PageChange_ButtonPrev>().PageChanger = pages;
            // When prevOff is set, a disabled UIButton on prev makes the menu's steps pass over
            // it.
            if (prevOff) prev.AddComponent<UIButton>().isEnabled = false;
            var menu = new GameObject("menu");
            menu.SetActive(false);
            var m = menu.AddComponent<GamepadButtonsMenu>();
            m.SelectActionName = "MenuSelect";
            m.ClickActionName = "MenuClick";
            // The menu's buttons are listed in order, prev first and then next.
            m.RewiredButtons.Add(prev.AddComponent<GamepadButton>());
            m.RewiredButtons.Add(next.AddComponent<GamepadButton>());
            Scene(book, next, prev, menu);
            ActivateGamepad();

            ReInput.StandInSetAxis("MenuSelect", 1f);
            // The axis is held for twenty frames and then released, which steps the selection
            // twice.
            StandIn.Frame(20);
            ReInput.StandInSetAxis("MenuSelect", 0f);
            StandIn.Frame();
            return pages;
        }

        static void MenuClick()
        {
            ReInput.StandInPress("MenuClick");
            StandIn.Frame();
            ReInput.StandInRelease("MenuClick");
            StandIn.Frame(2);
        }

        [Fact]
        public void AButtonsMenuStepsItsSelectionWithTheStickAndClicksTheSelectedButton()
        {
            GameHost.Boot();
            GameObject prev, next;
            PageChange pages = SteppedMenu(out prev, out next);
            Assert.True(next.GetComponent<ButtonBase>().GetButtonActive());
            // Only next is active after the two steps, so the selection holds one button at a
            // time.
            Assert.False(prev.GetComponent<ButtonBase>().GetButtonActive());
            MenuClick();

            Assert.Equal(1, pages.CurrentPage);
        }

        [Fact]
        public void AButtonsMenuWithOneEnabledButtonKeepsItSelectedOverEveryStep()
        {
            GameHost.Boot();
            GameObject prev, next;
            // With prev disabled, next is the only button that can be selected, so every step
            // lands back on it.
            PageChange pages = SteppedMenu(out prev, out next, true);
            Assert.True(next.GetComponent<ButtonBase>().GetButtonActive());
            MenuClick();

            Assert.Equal(1, pages.CurrentPage);
        }

        [Fact]
        public void TheGamepadCursorMovesWithTheAxisAndSpeedsUp()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var steps = new List<float>();
            // The handler records each distance the gamepad cursor reports moving.
            GamepadCursorController.OnCursorMove += d => steps.Add(d);
            Scene();
            ActivateGamepad();

            ReInput.StandInSetAxis("CursorMoveRight", 1f);
            // Half a second of full right input.
            StandIn.Run(0.5f);
            ReInput.StandInSetAxis("CursorMoveRight", 0f);
            StandIn.Frame(2);

            Vector3 pos = gzInputManager.GetMousePosition();
            // The cursor is expected to start at (640, 360) and move right by 120 to 220 pixels.
            Assert.InRange(pos.x, 640f + 120f, 640f + 220f);
            Assert.Equal(360f, pos.y);
            // The second recorded step must be positive and smaller than the last, which shows the
            // cursor speeding up while the axis stays held.
            Assert.True(steps[steps.Count - 1] > steps[1] && steps[1] > 0f);
        }

        [Fact]
        public void TheCursorChangesOverAnInteractiveZoneAndResetsWhenLeavingIt()
        {
            GameHost.Boot();
            PRIRATIX.Cursor normal = CursorsManager.GetDefaultCursor(), take = CursorsManager.GetCursor("Take");
            var cup = Obj("cup", 100, 100);
            // Hovering the cup should show the "Take" cursor, while any other point should show
            // the default.
            cup.AddComponent<ClickableObject>().Cursor = take;
            Scene(cup);

            StandIn.MouseMove(Scr(cup));
            StandIn.Frame();
            Assert.Same(take, PlayerCursor.Instance.Cursor);
            // The point (10, 10) is near the screen corner, far from the cup's area around (740,
            // 460) at a 1280 × 720 screen.
            StandIn.MouseMove(new Vector2(10, 10));
            StandIn.Frame();

            Assert.Same(normal, PlayerCursor.Instance.Cursor);
        }

        [Fact]
        public void TheGamepadCursorClickClicksTheHoveredGamepadButton()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject book, next;
            // The button sits at x = 150, so its 100-pixel area spans x 100 to 200 right of the
            // centre. The half-second push in the cursor test moves the cursor 120 to 220 pixels,
            // which lands inside it.
            PageChange pages = Pages(out book, out next, 150, 0);
            // The button's own GestureObjectBase serves as the area that counts as "over" for the
            // gamepad button.
            next.AddComponent<GamepadButton>().OverZone = next.AddComponent<GestureObjectBase>();
            Scene(book, next);
            ActivateGamepad();

            ReInput.StandInSetAxis("CursorMoveRight", 1f);
            StandIn.Run(0.5f);
            ReInput.StandInSetAxis("CursorMoveRight", 0f);
            StandIn.Frame();
            Assert.True(next.GetComponent<GamepadButton>().IsOver);
            ReInput.StandInPress("CursorClick");
            StandIn.Frame(2);
            // A held CursorClick does not click yet. The page turns only after the release.
            Assert.Equal(0, pages.CurrentPage);
            ReInput.StandInRelease("CursorClick");
            StandIn.Frame(2);

            Assert.Equal(1, pages.CurrentPage);
        }

        [Fact]
        public void AButtonPressDoesNotActivateTheGamepadWhileGameplayIsLocked()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var states = new List<bool>();
            // The handler records each activation state GamepadManager reports.
            GamepadManager.OnActivate += b => states.Add(b);
            Scene();
            GameManager.Instance.LockGameplay = true;
            // A first press while gameplay is locked must not activate the gamepad.
            ActivateGamepad();
            Assert.False(gzInputManager.IsGamepadActive);
            GameManager.Instance.LockGameplay = false;
            ActivateGamepad();

            Assert.True(gzInputManager.IsGamepadActive);
            // Only the later press activates the gamepad, so the list holds a single true.
            Assert.Equal(new[] { true }, states);
        }

        [Fact]
        public void WithTheGamepadOffInTheSettingsAButtonPressChangesNothing()
        {
            GameHost.Boot();
            Scene();
            // IsGamepadEnabled is never set in this test, so the press finds the gamepad setting
            // off.
            ActivateGamepad();

            Assert.False(gzInputManager.IsGamepadActive);
            Assert.True(gzInputManager.IsMouseActive);
        }

        [Fact]
        public void MovingTheMouseTakesOverFromTheGamepadAndTapsWorkAgain()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var states = new List<bool>();
            GamepadManager.OnActivate += b => states.Add(b);
            var chest = Obj("chest", 100, 50);
            int clicks = 0;
            chest.AddComponent<ClickableObject>().OnClick += o => { clicks++; return true; };
            Scene(chest);
            // The pointer rests over the chest before the gamepad takes over.
            StandIn.MouseMove(Scr(chest) + new Vector2(5, 0));
            ActivateGamepad();

            // A tap at the same point as before gives no pointer movement, so the gamepad stays
            // active and the chest gets no click.
            StandIn.Click(Scr(chest) + new Vector2(5, 0));
            StandIn.Frame();
            Assert.Equal(0, clicks);
            // A tap 15 pixels to the left is a real move. The mouse takes over and this tap
            // reaches the chest.
            StandIn.Click(Scr(chest) - new Vector2(10, 0));
            StandIn.Frame();

            Assert.Equal(1, clicks);
            Assert.False(GamepadManager.Instance.IsGamepadEnabled);
            // The gamepad turned on once, then off once when the mouse moved.
            Assert.Equal(new[] { true, false }, states);
        }

        [Fact]
        public void ALevelChangeDuringADragPutsTheTokenBackInsteadOfDestroyingItWithTheDragCursor()
        {
            GameHost.Boot();
            var token = Obj("token", -200, 0, 40);
            // AttachToCursor makes the token follow the cursor during the drag, so a level change
            // in the middle of the drag acts on a token that is held.
            token.AddComponent<DragableObject>().AttachToCursor = true;
            Scene(token);
            StandIn.MouseMove(Scr(token));
            StandIn.MouseDown();
            StandIn.Frame();
            StandIn.MouseMove(Scr(token) + new Vector2(100, 0));
            StandIn.Frame();
            // The level starts while the button is still down and the drag is unfinished.
            GameManager.Instance.StartLevel("Hall");
            StandIn.Frame();

            // Unity's overloaded != reports a destroyed object as null, so this checks that the
            // token survived. A plain reference check would not catch that.
            Assert.True(token != null);
            Assert.Equal(-200f, token.transform.position.x, 1);
        }

        [Fact]
        public void ABoundedDialAlignedAfterADragStaysAtItsBoundOnATap()
        {
            GameHost.Boot();
            var dial = Obj("dial", 0, 0, 200);
            var rotate = dial.AddComponent<RotateObject>();
            rotate.RotationStep = rotate.MaxRotation = new Vector3(0, 0, 90);
            rotate.IsRotationBounds = true;
            Scene(dial);
            // The pointer is pressed 80 pixels right of the dial's centre, the angle-0 point of a
            // circle around it.
            StandIn.MouseMove(Scr(dial) + new Vector2(80, 0));
            StandIn.MouseDown();
            // Seven positions from 0 to 60 degrees in steps of 10 sweep the pointer
            // counterclockwise around the dial.
            for (float a = 0; a <= 60; a += 10)
            {
                StandIn.MouseMove(Scr(dial) + 80 * new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)));
                StandIn.Frame();
            }
            StandIn.MouseUp();
            StandIn.Run(1.5f);
            // After 1.5 s the dial rests at 90 degrees, its step and its upper bound.
            Assert.Equal(90f, dial.transform.localEulerAngles.z, 1);
            // A tap on the centre then must not turn the dial past the 90-degree bound.
            StandIn.Click(Scr(dial));
            StandIn.Run(1.5f);

            Assert.Equal(90f, dial.transform.localEulerAngles.z, 1);
        }

        [Fact]
        public void ATapGoesToTheHighestPriorityObjectOnly()
        {
            GameHost.Boot();
            var table = Obj("table", 0, 0, 300);
            var cup = Obj("cup", 0, 0, 40);
            var clicked = new List<string>();
            // Both handlers return false. Only the priority decides which object the tap reaches.
            table.AddComponent<ClickableObject>().OnClick += o => { clicked.Add(o.name); return false; };
            var c = cup.AddComponent<ClickableObject>();
            // The cup's Priority of 5 wins over the table's where the two overlap.
            c.Priority = 5;
            c.OnClick += o => { clicked.Add(o.name); return false; };
            Scene(table, cup);

            StandIn.Click(Scr(cup));
            StandIn.Frame();
            // 100 pixels right of the cup lies outside its 40-pixel area but inside the 300-pixel
            // table, so only the table is hit.
            StandIn.Click(Scr(cup) + new Vector2(100, 0));
            StandIn.Frame();

            Assert.Equal(new[] { "cup", "table" }, clicked);
        }

        [Fact]
        public void TapsAreIgnoredOutsideAllowTouchZonesAndWhileGameplayIsLocked()
        {
            GameHost.Boot();
            var board = Obj("board", 0, 0, 600);
            int clicks = 0;
            board.AddComponent<ClickableObject>().OnClick += o => { clicks++; return true; };
            // The allowed zone spans x -250 to -150, within the 600-pixel board.
            var allowed = Obj("allowed", -200, 0, 100);
            allowed.AddComponent<AllowTouchZone>();
            Scene(board, allowed);

            // The point x = 200 is on the board but outside every AllowTouchZone, so the tap is
            // dropped.
            StandIn.Click(cam.WorldToScreenPoint(new Vector3(200, 0, 0)));
            StandIn.Frame();
            Assert.Equal(0, clicks);
            StandIn.Click(Scr(allowed));
            StandIn.Frame();
            Assert.Equal(1, clicks);
            // With gameplay locked, a tap inside the allowed zone is dropped too.
            GameManager.Instance.LockGameplay = true;
            StandIn.Click(Scr(allowed));
            StandIn.Frame();

            Assert.Equal(1, clicks);
        }

        [Fact]
        public void AHeldTouchIsALongTouchOnItsObjectUntilReleased()
        {
            GameHost.Boot();
            var lamp = Obj("lamp", -100, 0);
            var events = new List<string>();
            var lt = lamp.AddComponent<LongTouchObject>();
            lt.OnLongTouchStart += o => events.Add("start " + o.name);
            lt.OnLongTouchEnd += o => events.Add("end " + o.name);
            Scene(lamp);

            StandIn.MouseMove(Scr(lamp));
            StandIn.MouseDown();
            // Half a second held raises no event.
            StandIn.Run(0.5f);
            Assert.Empty(events);
            // At 1.1 s held the long touch starts, so its threshold lies between 0.5 s and 1.1 s.
            StandIn.Run(0.6f);
            Assert.Equal(new[] { "start lamp" }, events);
            StandIn.MouseUp();
            StandIn.Frame();

            // Releasing the button ends the long touch on the same object.
            Assert.Equal(new[] { "start lamp", "end lamp" }, events);
        }

        [Fact]
        public void ALongSwipeTurnsThePageAndAShortOneDoesNot()
        {
            GameHost.Boot();
            var book = new GameObject("book");
            book.SetActive(false);
            var pages = book.AddComponent<PageChange>();
            pages.NumPages = 3;
            pages.SaveCurrentPage = false;
            Scene(book);

            // A swipe 150 pixels to the left is too short to turn the page.
            Swipe(new Vector2(900, 300), new Vector2(750, 300));
            Assert.Equal(0, pages.CurrentPage);
            // A swipe 300 pixels to the left turns from page 0 to page 1.
            Swipe(new Vector2(900, 300), new Vector2(600, 300));
            Assert.Equal(1, pages.CurrentPage);
            // A swipe 300 pixels to the right turns back to page 0.
            Swipe(new Vector2(300, 300), new Vector2(600, 300));

            Assert.Equal(0, pages.CurrentPage);
        }

        [Fact]
        public void WithAHideTimerTheCursorHidesWhileTheMouseRestsAndShowsWhenItMoves()
        {
            GameHost.Boot();
            Scene();
            PlayerCursor.Instance.SetHideTimer(2f);
            // At 1.5 s into a 2 s timer the cursor is still shown.
            StandIn.Run(1.5f);
            Assert.False(PlayerCursor.IsHided);
            // At 2.1 s the resting cursor is hidden.
            StandIn.Run(0.6f);
            Assert.True(PlayerCursor.IsHided);
            StandIn.MouseMove(new Vector2(300, 300));
            StandIn.Frame();

            Assert.False(PlayerCursor.IsHided);
        }

        [Fact]
        public void HidingTheRestingGamepadCursorRemovesTheIconOfTheZoneUnderIt()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            var prefabs = new GameObject("Prefabs");
            // The prefab's parent stays inactive, and FindObjectOfType skips inactive objects.
            // Only an icon placed in the scene is found.
            prefabs.SetActive(false);
            var icon = new GameObject("Icon").AddComponent<GamepadZoneIcon>();
            icon.transform.SetParent(prefabs.transform, false);
            var look = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            look.GamepadIcon = icon;
            var zone = Obj("zone", 0, 0);
            // The zone is at the screen centre, where the gamepad cursor rests. Its cursor look
            // carries the icon to show.
            zone.AddComponent<GestureObjectBase>().OverCursor = look;
            Scene(zone);
            ActivateGamepad();
            // After activation, an icon is present for the zone under the cursor.
            Assert.NotNull(Object.FindObjectOfType<GamepadZoneIcon>());
            PlayerCursor.Instance.SetHideTimer(1f);
            StandIn.Run(1.1f);

            Assert.True(PlayerCursor.IsHided);
            // Once the timer hides the cursor, the zone's icon is gone.
            Assert.Null(Object.FindObjectOfType<GamepadZoneIcon>());
        }

        [Fact]
        public void TheSoftwareCursorIsDrawnAtThePointerShiftedByItsOffset()
        {
            GameHost.Boot();
            var arrow = ScriptableObject.CreateInstance<PRIRATIX.Cursor>();
            arrow.Texture = new Texture2D(1, 1);
            arrow.Size = new Vector2(0.05f, 0.05f);
            arrow.Offset = new Vector2(0.25f, 0f);
            Scene();
            PlayerCursor.Instance.SetCursor(arrow);
            StandIn.MouseMove(new Vector2(640, 360));
            StandIn.Frame();

            Assert.Same(arrow.Texture, GUI.StandInLastTexture);
            // The numbers match size and offset taken as fractions of a 1280-pixel width. The size
            // is 0.05 × 1280 = 64, and the centre is 640 + 0.25 × 1280 = 960. Less half the size,
            // x = 928 and y = 360 - 32 = 328.
            Assert.Equal(new Rect(928, 328, 64, 64), GUI.StandInLastRect);
        }

        static void Swipe(Vector2 from, Vector2 to)
        {
            StandIn.MouseMove(from);
            StandIn.MouseDown();
            StandIn.Frame();
            for (int i = 1; i <= 5; i++)
            {
                // Each step covers a fifth of the distance. A 300-pixel swipe moves 60 pixels per
                // frame.
                StandIn.MouseMove(Vector2.Lerp(from, to, i / 5f));
                StandIn.Frame();
            }
            StandIn.MouseUp();
            StandIn.Frame();
        }
    }
}
