// Tests of the UI and effect helpers (charging button, difficulty and inventory page buttons, localized and
// mobile-only sprites, click-rotated pieces, auto-enlarged colliders, the flashlight) and the gamepad
// leftovers (diary tutorial, inventory "prev" button, grid and slider icons, grid free items).
using System.Collections.Generic;
using System.Linq;
using Adv;
using HedgehogTeam.EasyTouch;
using Minigames;
using PRIRATIX;
using Rewired;
using UnityEngine;
using Xunit;
using static Game.Tests.HiddenObjectTests;

namespace Game.Tests
{
    public class UiHelperTests
    {
        // A scene (a level or a panel) of a camera where 1 world unit is 1 pixel, centred on the origin,
        // the EasyTouch object and the objects, which wake when the scene is built.
        static void Room(string name, bool level, params GameObject[] objects)
        {
            GameHost.AddScene(name, () =>
            {
                var cam = Obj<Camera>("Camera", null, new Vector3(0, 0, -10));
                // The orthographic size is half the screen height, so the view spans exactly
                // Screen.height world units vertically. One world unit is then one pixel, and Tap
                // and Drag can take world coordinates directly as pixel positions.
                cam.tag = "MainCamera"; cam.orthographic = true; cam.orthographicSize = Screen.height / 2f;
                // The test objects arrive inactive, so any fields the test set on their components
                // are already in place when they are switched on here.
                foreach (GameObject go in objects) go.SetActive(true);
                // The returned list holds the caller's objects first, then the camera and the
                // EasyTouch object, all created inside the builder.
                return objects.Concat(new[] { cam.gameObject, Obj<EasyTouch>("EasyTouch").gameObject });
            });
            // A level and a panel go through different SceneManager calls. A panel is loaded by
            // LoadPanel; the grid, slider and diary tests use it.
            if (level) PRIRATIX.SceneManager.Instance.LoadLevel(name); else PRIRATIX.SceneManager.Instance.LoadPanel(name);
            // Two frames pass after loading, so callers assert on a scene that has already run its
            // first frames.
            StandIn.Frame(2);
        }

        // An inactive object with a square 2D collider, so its components get their fields before Awake.
        static GameObject Box(string name, float x, float y, float size = 100, Transform parent = null)
        {
            GameObject go = Go(name, parent, new Vector3(x, y, 0));
            go.SetActive(false);
            // The collider is a square centred on the object, with a default side of 100 pixels
            // under the Room camera. Grid shrinks it and then resizes it.
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        /// <summary>
        /// The world point is projected through the main camera to a screen point, clicked, and one
        /// frame is run so the click is handled before the caller continues.
        /// </summary>
        static void Tap(float x, float y) { StandIn.Click(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0))); StandIn.Frame(); }

        /// <summary>
        /// An action is held for two frames and then released. Eight more frames run before
        /// returning, so whatever the release triggers has had time to start.
        /// </summary>
        static void Press(string action)
        {
            ReInput.StandInPress(action);
            StandIn.Frame(2);
            ReInput.StandInRelease(action);
            StandIn.Frame(8);
        }

        static T Icon<T>(string name) where T : Component => Prefab<T>(name);

        /// <summary>
        /// Counting uses Unity's naming of instantiated copies, which is the prefab name plus
        /// "(Clone)". A count of zero means no icon of that kind is showing.
        /// </summary>
        static int Clones(string name) => Object.FindObjectsOfType<GamepadZoneIcon>().Count(i => i.name == name + "(Clone)");

        // A charging button (9 s, its fill animated over ten frames) on the HUD, as the scene holds it.
        static void ChargerHud(System.Action<ButtonCharge, UISprite> made)
        {
            // The Hud scene is only registered here. Each test loads it itself with LoadPanel.
            GameHost.AddScene("Hud", () =>
            {
                Camera ui = HudTests.UICam();
                GameObject go = Go("Charger", null, new Vector3(4, -3, 0));
                go.SetActive(false);
                go.AddComponent<BoxCollider>().size = Vector3.one;
                go.AddComponent<UIButton>();
                UISprite fill = Obj<UISprite>("Fill", go.transform);
                // Ten sprite names, fill0 to fill9, make up the fill animation.
                fill.gameObject.AddComponent<UISpriteAnimation_CustomRate>().atlasSpriteNames =
                    Enumerable.Range(0, 10).Select(i => "fill" + i).ToList();
                ButtonCharge button = go.AddComponent<ButtonCharge>();
                button.ChargeTimeInSeconds = 9;
                button.ChargeAnimations.Add(fill.gameObject);
                // The button object is switched on before the callback runs, so anything the
                // callback adds joins an object that is already active.
                go.SetActive(true);
                made(button, fill);
                return new[] { ui.gameObject, go };
            });
        }

        [Fact]
        public void AChargingButtonUnloadedMidwayResumesItsChargeFrameAndRemainingTimeWhenItsSceneComesBack()
        {
            GameHost.Boot();
            ButtonCharge button = null;
            UISprite fill = null;
            ChargerHud((b, f) =>
            {
                button = b; fill = f;
                // The glow is a second ten-frame animation added to ChargeAnimations, so the
                // button drives two charge animations at once.
                GameObject glow = Obj<UISprite>("Glow", b.transform).gameObject;   // a second charge animation in step with the fill
                glow.AddComponent<UISpriteAnimation_CustomRate>().atlasSpriteNames = Enumerable.Range(0, 10).Select(i => "glow" + i).ToList();
                b.ChargeAnimations.Add(glow);
            });
            PRIRATIX.SceneManager.Instance.LoadPanel("Hud");
            StandIn.Frame(2);
            Assert.True(button.GetComponent<UIButton>().isEnabled);
            // Pressing starts the 9 s charge and disables the UIButton until the charge ends.
            HudTests.Press(button);
            Assert.False(button.GetComponent<UIButton>().isEnabled);
            // 4.5 s is half the 9 s charge, and at that point the fill is expected to show fill4.
            StandIn.Run(4.5f);
            Assert.Equal("fill4", fill.spriteName);
            PRIRATIX.SceneManager.Instance.UnloadScene("Hud");
            StandIn.Frame(2);

            // After the reload the fill must still show the frame it reached before the unload,
            // rather than starting again from the first frame.
            PRIRATIX.SceneManager.Instance.LoadPanel("Hud");
            StandIn.Frame(2);
            Assert.Equal("fill4", fill.spriteName);
            // The button is expected to stay disabled for 5 s after the reload and to be enabled
            // within the second after that.
            StandIn.Run(5f);
            Assert.False(button.GetComponent<UIButton>().isEnabled);
            StandIn.Run(1f);
            Assert.True(button.GetComponent<UIButton>().isEnabled);
        }

        [Fact]
        public void AChargingButtonHiddenForAWhileDoesNotChargeUntilShownAgain()
        {
            GameHost.Boot();
            ButtonCharge button = null;
            ChargerHud((b, f) => button = b);
            PRIRATIX.SceneManager.Instance.LoadPanel("Hud");
            StandIn.Frame(2);
            HudTests.Press(button);
            // 3 s of charge pass before the button is hidden.
            StandIn.Run(3f);
            button.gameObject.SetActive(false);
            // These 10 s pass while the button is inactive. If they counted, 3 + 10 = 13 s would
            // already exceed the 9 s charge.
            StandIn.Run(10f);
            button.gameObject.SetActive(true);
            // Counting only active time gives 3 + 5.5 = 8.5 s, short of 9 s, so the button is
            // still disabled. One more second reaches 9.5 s and it is ready.
            StandIn.Run(5.5f);
            Assert.False(button.GetComponent<UIButton>().isEnabled);
            StandIn.Run(1f);

            Assert.True(button.GetComponent<UIButton>().isEnabled);
        }

        [Fact]
        public void AChargingButtonPlaysItsClickAnimationForItsLengthThenShowsTheChargeAndThenTheReadyLookAgain()
        {
            GameHost.Boot();
            ButtonCharge button = null;
            GameObject ready = null, spent = null, click = null, charge = null;
            ChargerHud((b, f) =>
            {
                button = b; charge = f.gameObject;
                b.StatesOnStatic.Add(ready = Go("Ready", b.transform));
                b.StatesOffStatic.Add(spent = Go("Spent", b.transform));
                click = Obj<UISprite>("Click", b.transform).gameObject;
                var anim = click.AddComponent<UISpriteAnimation>();
                anim.atlasSpriteNames = Enumerable.Range(0, 6).Select(i => "click" + i).ToList();
                anim.framesPerSecond = 12;
                b.ClickAnimations.Add(click);
            });
            PRIRATIX.SceneManager.Instance.LoadPanel("Hud");
            StandIn.Frame(2);
            // The flags are read in the order ready, spent, click, charge. The spent object is
            // never expected to be active at any of the checked moments.
            System.Func<bool[]> shown = () => new[] { ready.activeSelf, spent.activeSelf, click.activeSelf, charge.activeSelf };
            // Three extra frames let the button settle into its ready look before the first check.
            StandIn.Frame(3);
            Assert.Equal(new[] { true, false, false, false }, shown());
            HudTests.Press(button);
            Assert.Equal(new[] { false, false, true, false }, shown());
            // The click animation has 6 frames at 12 fps, which is 0.5 s. At 0.4 s it is still
            // playing; by 0.7 s the charge fill has replaced it.
            StandIn.Run(0.4f);
            Assert.Equal(new[] { false, false, true, false }, shown());
            StandIn.Run(0.3f);
            Assert.Equal(new[] { false, false, false, true }, shown());
            // The 9 s run covers the rest of the charge, after which only the ready look remains.
            StandIn.Run(9f);

            Assert.Equal(new[] { true, false, false, false }, shown());
        }

        [Fact]
        public void ThePrevDifficultyButtonStepsTheDifficultyDownAndWrapsToTheHardest()
        {
            GameHost.Boot();
            ButtonDifficultyPrev prev = null;
            GameHost.LoadScene("Options", () =>
            {
                prev = HudTests.Button<ButtonDifficultyPrev>("Prev");
                prev.Difficulty = Obj<DifficultySelector>("Difficulty");
                return new[] { HudTests.UICam().gameObject, prev.gameObject, prev.Difficulty.gameObject };
            });
            var seen = new List<GameManager.GameDifficulty>();
            // Each press is read back from GameManager right away, so seen records the difficulty
            // after every step.
            for (int i = 0; i < 3; i++) { HudTests.Press(prev); seen.Add(GameManager.Instance.GetDifficulty()); }

            // The first step lands on Casual. The next wraps to Expert, taken as the hardest, and
            // the third steps down from there to Hard.
            Assert.Equal(new[] { GameManager.GameDifficulty.Casual, GameManager.GameDifficulty.Expert, GameManager.GameDifficulty.Hard }, seen);
        }

        [Fact]
        public void ASpriteShowsOnlyInItsLanguageAndAMobileObjectOnlyWhenFlaggedSo()
        {
            GameHost.Boot();
            // The language is set before the scene is built, so the sprites see it when they wake.
            I2.Loc.LocalizationManager.CurrentLanguage = "RU";
            GameObject ru = Go("SignRu"), en = Go("SignEn"), mobile = Go("TouchHint"), desktop = Go("KeyHint");
            ru.SetActive(false); en.SetActive(false); mobile.SetActive(false); desktop.SetActive(false);
            // The language is "RU" while this sprite asks for "ru" and stays shown. The match is
            // therefore expected to ignore case.
            ru.AddComponent<LocalizableSprite>().Language = "ru";
            en.AddComponent<LocalizableSprite>().Language = "EN";
            // This MobileObject keeps its default flag and is expected to stay active. The one
            // with isMobileObject false is expected to be deactivated.
            mobile.AddComponent<MobileObject>();
            desktop.AddComponent<MobileObject>().isMobileObject = false;
            Room("Hall", true, ru, en, mobile, desktop);

            Assert.Equal(new[] { true, false, true, false }, new[] { ru.activeSelf, en.activeSelf, mobile.activeSelf, desktop.activeSelf });
        }

        [Fact]
        public void APieceWithCustomAnglesTurnsToThemInTurnOnEachTapAndBackWithoutRepeatingTheEnds()
        {
            GameHost.Boot();
            GameObject go = Box("Dial", 0, 0);
            var dial = go.AddComponent<RotateObjectAdvanced>();
            // Custom-angle mode with start index 1 means the dial should already sit at the second
            // angle, 45°, when the scene opens.
            dial.RotationByCustomAngles = true; dial.StartCustomAngleIndex = 1;
            dial.CustomAngles = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 45), new Vector3(0, 0, 200) };
            Room("Hall", true, go);
            Assert.Equal(45f, go.transform.eulerAngles.z, 1);

            var seen = new List<float>();
            // Each tap gets a full second so the turn finishes before the angle is read. Rounding
            // absorbs floating-point error in the Euler angle.
            for (int i = 0; i < 4; i++) { Tap(0, 0); StandIn.Run(1f); seen.Add(Mathf.Round(go.transform.eulerAngles.z)); }

            // From index 1 the taps go up to 200, then back down through 45 to 0, then up to 45
            // again. The end angles 200 and 0 are each visited once per pass, never twice in a
            // row.
            Assert.Equal(new[] { 200f, 45f, 0f, 45f }, seen);
        }

        [Fact]
        public void ASmallHotSpotInALevelGetsAColliderHalfAsLargeAgainSoANearMissHitsItButALargeOneKeepsItsSize()
        {
            GameHost.Boot();
            // The key's side is 120 and the chest's is 160. Only the key is expected to be
            // enlarged.
            GameObject key = Box("Key", 0, 0, 120), chest = Box("Chest", 300, 0, 160);
            var clicked = new List<string>();
            foreach (GameObject go in new[] { key, chest })
            {
                go.AddComponent<ClickableObject>().OnClick += o => { clicked.Add(o.name); return true; };
                go.AddComponent<AutoScaleCollider>();
            }
            // The lamp carries a 3D BoxCollider. It checks that AutoScaleCollider also handles 3D
            // colliders and leaves their depth alone.
            GameObject lamp = Go("Lamp", null, new Vector3(-300, 0, 0));   // a 3D box
            lamp.SetActive(false);
            lamp.AddComponent<BoxCollider>().size = new Vector3(40, 40, 40);
            lamp.AddComponent<AutoScaleCollider>();
            Room("Hall", true, key, chest, lamp);

            // The tap lands 85 px from the key's centre. That is outside the original half-side of
            // 60 but inside the enlarged half-side of 90, so it hits only if the collider grew.
            Tap(85, 0);
            // The tap lands 105 px from the chest's centre at 300. That is outside its unchanged
            // half-side of 80, so no click is recorded.
            Tap(405, 0);
            Assert.Equal(new[] { "Key" }, clicked);
            Assert.Equal(new Vector2(180, 180), key.GetComponent<BoxCollider2D>().size);
            // 40 × 1.5 = 60 for x and y. The z size is expected to keep its 40.
            Assert.Equal(new Vector3(60, 60, 40), lamp.GetComponent<BoxCollider>().size);
        }

        [Fact]
        public void AParticleEffectDrawsOnTheSortingLayerAndOrderItIsGiven()
        {
            GameHost.Boot();
            GameObject sparks = Go("Sparks");
            sparks.SetActive(false);
            sparks.AddComponent<ParticleSystem>();
            ParticleSystemRenderer renderer = sparks.AddComponent<ParticleSystemRenderer>();
            ParticleSort sort = sparks.AddComponent<ParticleSort>();
            // These two values are expected to be copied onto the ParticleSystemRenderer when the
            // scene wakes.
            sort.SortingLayer = "DragItemLayer"; sort.SortingOrder = 7;
            Room("Hall", true, sparks);

            Assert.Equal(("DragItemLayer", 7), (renderer.sortingLayerName, renderer.sortingOrder));
        }

        [Fact]
        public void TheNightVisionEffectSwapsTheSpriteShaderAndCentresItsHoleOnTheHolePosition()
        {
            GameHost.Boot();
            GameObject dark = Go("Darkness");
            dark.SetActive(false);
            dark.AddComponent<tk2dSprite>();
            // The mesh UVs run from (0,0) to (1,1), and the effect is expected to report that
            // range as _MainTexUV.
            dark.AddComponent<MeshFilter>().sharedMesh = new Mesh { uv = new[] { Vector2.zero, Vector2.right, Vector2.up, Vector2.one } };
            Material material = dark.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
            var effect = dark.AddComponent<gzNightVisionEffect>();
            effect.nightVisionShader = Shader.Find("NightVision");
            effect.holeTexture = new Texture2D(128, 64);
            Room("Cellar", true, dark);
            // The hole position is set after the scene has woken. The following frame is what
            // applies it to the material.
            effect.positionHole = new Vector2(300, 200);
            StandIn.Frame();

            Assert.Equal("NightVision", material.shader.name);
            Assert.Equal(new Vector4(0, 0, 1, 1), material.GetVector("_MainTexUV"));
            // The hole texture is 128 × 64, so its bound is centred on (300,200): 300 − 64 = 236
            // and 200 − 32 = 168, followed by the width and height.
            Assert.Equal(new Vector4(236, 168, 128, 64), material.GetVector("_HoleTexBound"));
        }

        [Fact]
        public void TheFlashlightFollowsTheMouseOnTheScenePlane()
        {
            GameHost.Boot();
            var lamp = Go("Flashlight");
            lamp.SetActive(false);
            lamp.AddComponent<advFonarik>();
            Room("Cellar", true, lamp);

            // The mouse is placed at the screen point of world (120,-80). After two frames the
            // flashlight is expected to sit on that point at z 0, within 0.01.
            StandIn.MouseMove(Camera.main.WorldToScreenPoint(new Vector3(120, -80, 0)));
            StandIn.Frame(2);

            Assert.True(Vector3.Distance(new Vector3(120, -80, 0), lamp.transform.position) < 0.01f);
        }

        // The player's items in an inventory bar (three visible) in the level, with the extra objects.
        static T Bar<T>(int count, System.Action<T> set, params GameObject[] more) where T : advInventoryVisual_Base
        {
            var items = new List<advInventoryItem>();
            for (int i = 0; i < count; i++)
            {
                // Each item has a count of one and its own icon object, named after its index.
                advInventoryItem item = ScriptableObject.CreateInstance<advInventoryItem>();
                item.Name = "Item" + i; item.TotalCount = 1; item.ItemPrefab = Go("Item" + i + "Icon").transform;
                items.Add(item);
            }
            // The manager, the name "SerializedItems" and the list are passed to Level.Catalogue
            // before the items are given to the player.
            Level.Catalogue(advInventoryManager.GetInstance(), "SerializedItems", items);
            items.ForEach(item => advInventoryManager.AddPlayerItem(item));
            var go = Go("Inventory", null, new Vector3(-4f, -4f, 0f));
            go.SetActive(false);
            go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            // The bar component is added while its object is inactive. Its fields, and those set
            // by the set callback, are all in place before it wakes.
            T bar = go.AddComponent<T>();
            bar.Inventory = advInventoryManager.GetInstance();
            bar.ItemSize = new Vector2(100, 100); bar.DistanceBetweenItems = 20; bar.NumberOfVisibleItems = 3;
            set?.Invoke(bar);
            // The extra objects come first and the inventory object comes last in the scene's
            // list.
            Room("Hall", true, more.Append(go).ToArray());
            return bar;
        }

        [Fact]
        public void TheInventoryPageButtonsScrollTheBarOneItemForwardAndBack()
        {
            GameHost.Boot();
            GameObject ui = HudTests.UICam().gameObject;
            var next = HudTests.Button<advInventoryNextButton>("PageNext", null, 4, -3);
            var prev = HudTests.Button<advInventoryPrevButton>("PagePrev", null, -4, -3);
            // Six items with three visible leave room to scroll forward and back.
            var bar = Bar<advInventoryVisual>(6, null, ui, next.gameObject, prev.gameObject);
            next.VisualInventory = prev.VisualInventory = bar;

            var shifts = new List<int>();
            foreach (Component b in new Component[] { next, next, prev })
            {
                HudTests.Press(b);
                // 0.6 s after each press lets the scroll settle before Shift is read.
                StandIn.Run(0.6f);
                shifts.Add(bar.Shift);
            }

            // Each next press adds one to Shift and the prev press takes one away: 1, 2, then back
            // to 1.
            Assert.Equal(new[] { 1, 2, 1 }, shifts);
        }

        [Fact]
        public void TheGamepadPrevButtonStepsTheSelectionBackAndAtTheFirstItemOnlyPlaysTheMistakeEffect()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GameObject next = Go("PadNext"), prev = Go("PadPrev");
            next.SetActive(false); prev.SetActive(false);
            // GamepadButton maps the named action to these objects, so Press("InventoryNext") and
            // Press("InventoryPrev") reach the page buttons.
            next.AddComponent<GamepadButton>().ActionName = "InventoryNext";
            prev.AddComponent<GamepadButton>().ActionName = "InventoryPrev";
            var bar = Bar<advInventoryVisual_Gamepad>(4, b =>
            {
                var zone = Go("Selected", b.transform);
                // The selection zone sits 120 units to the right of the bar's origin and is 340 ×
                // 100 in the bar's local space.
                zone.transform.localPosition = new Vector3(120, 0, 0);
                (b.ZoneSelectedItem = zone.AddComponent<BoxCollider2D>()).size = new Vector2(340, 100);
                b.ItemListMistakeEffectPrefab = Prefab<gzEffect>("Mistake");
                next.AddComponent<advInventoryNextButtonGamepad>().InventoryVisual = b;
                prev.AddComponent<advInventoryPrevButtonGamepad>().InventoryVisual = b;
            }, next, prev);
            // As in the other gamepad tests, a Menu press comes before the actions being tested.
            Press("Menu");

            Press("InventoryPrev");
            // At the first item, prev is expected to spawn a mistake effect instead of moving, so
            // the selection stays on Item0.
            Assert.NotNull(GameObject.Find("Mistake(Clone)"));
            Assert.Equal("Item0", bar.GetSelectedItem().InventoryItem.Name);
            // 1.2 s passes before the next presses. By the end of the test the mistake effect
            // clone is expected to be gone.
            StandIn.Run(1.2f);
            // Starting from Item0, next, next, prev leaves the selection on Item1. 0.3 s after
            // each press lets the move finish.
            foreach (string action in new[] { "InventoryNext", "InventoryNext", "InventoryPrev" }) { Press(action); StandIn.Run(0.3f); }

            Assert.Equal("Item1", bar.GetSelectedItem().InventoryItem.Name);
            Assert.Null(GameObject.Find("Mistake(Clone)"));
        }

        // A grid of three 100-pixel cells centred on the origin, taking the drops, with its items.
        static GridController Grid(params System.Func<GridController, GridItem>[] items)
        {
            // The box is made with size 0 and then resized. With a 300 × 100 collider offset by
            // (150,50) from (-150,-50), the grid covers world x −150 to 150 and y −50 to 50.
            var grid = Box("Grid", -150, -50, 0).AddComponent<GridController>();
            grid.GetComponent<BoxCollider2D>().size = new Vector2(300, 100);
            grid.GetComponent<BoxCollider2D>().offset = new Vector2(150, 50);
            grid.gameObject.AddComponent<DropZone>();
            grid.CellCountX = 3; grid.CellCountY = 1; grid.CellSizeX = grid.CellSizeY = 100;
            // Each factory receives the grid and builds its own item, so the items exist before
            // the grid object wakes.
            grid.Items = items.Select(f => f(grid)).ToList();
            return grid;
        }

        static GridItem Cell(GridController grid, string name, int x)
        {
            GameObject go = Box(name, 0, 0, 100, grid.transform);
            // Cell x is centred at (x + 0.5) × 100 from the grid origin. Cell 1 lands at world
            // (0,0) and cell 2 at (100,0).
            go.transform.localPosition = new Vector3((x + 0.5f) * 100, 50, 0);
            // Unlike other Box objects, a cell is switched on at once. It is a child of the
            // still-inactive grid, so it only wakes along with the grid.
            go.SetActive(true);
            var item = go.AddComponent<GridItem>();
            item.controller = grid; item.Anchor = GridItem.AnchorType.Center;
            return item;
        }

        static void Drag(Vector3 from, Vector3 to)
        {
            // The press happens one frame before the first move, so the drag starts on the object
            // under the start point.
            StandIn.MouseMove(Camera.main.WorldToScreenPoint(from)); StandIn.MouseDown(); StandIn.Frame();
            // The pointer moves in ten equal steps with one frame each, ending exactly on the
            // target. 0.5 s after release lets the drop settle.
            for (int i = 1; i <= 10; i++) { StandIn.MouseMove(Camera.main.WorldToScreenPoint(Vector3.Lerp(from, to, i / 10f))); StandIn.Frame(); }
            StandIn.MouseUp(); StandIn.Run(0.5f);
        }

        [Fact]
        public void AGridItemCoveredByAnotherShowsItsMarkAndIsReportedFreeOnlyOnceTheOtherMovesOff()
        {
            GameHost.Boot();
            GridFreeItem free = null;
            GameObject mark = null;
            GridController grid = Grid(g =>
            {
                GridItem stone = Cell(g, "Stone", 1);
                stone.gameObject.AddComponent<DragableObject>();
                return stone;
            }, g =>
            {
                GridItem tile = Cell(g, "Tile", 1);
                // The tile shares cell 1 with the stone but is not snapped to the grid, so the
                // stone covers it.
                tile.AutoPlaceToGrid = false;
                free = tile.gameObject.AddComponent<GridFreeItem>();
                free.ShowObject = mark = Go("Mark", tile.transform);
                return tile;
            });
            var freed = new List<GridFreeItem>();
            // The handler records each free event, so a second report would show up as a duplicate
            // in the list.
            free.OnItemFree += f => freed.Add(f);
            Room("Grid", false, grid.gameObject);
            StandIn.Frame(3);
            Assert.False(mark.activeSelf);

            // Dragging from (0,0) to (100,0) moves the stone from cell 1 to cell 2.
            Drag(new Vector3(0, 0, 0), new Vector3(100, 0, 0));

            Assert.Equal(2, grid.Items[0].X);
            Assert.True(mark.activeSelf);
            // The mark is shown once the stone has left, and the free event has fired exactly
            // once, for this tile.
            Assert.Equal(new[] { free }, freed);
        }

        static void GamepadIcons(out GamepadZoneIcon press, out GamepadZoneIcon move, out GamepadZoneIcon put)
        {
            press = Icon<GamepadZoneIcon>("PressIcon"); move = Icon<GamepadZoneIcon>("MoveIcon"); put = Icon<GamepadZoneIcon>("PutIcon");
        }

        /// <summary>
        /// The names of the icon kinds that have at least one clone showing are joined in the order
        /// press, move, put. The result is empty when none is showing.
        /// </summary>
        static string Shown() => string.Join(",", new[] { "PressIcon", "MoveIcon", "PutIcon" }.Where(n => Clones(n) > 0));

        [Fact]
        public void AGridBlockUnderTheGamepadCursorShowsThePressIconAndWhileDraggedByTheHeldClickOnlyTheMoveIcon()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GamepadIcons(out var press, out var move, out var put);
            GridController grid = Grid(g =>
            {
                GridItem block = Cell(g, "Block", 1);
                block.gameObject.AddComponent<DragableObject>();
                var pad = block.gameObject.AddComponent<GridItem_Gamepad>();
                pad.PressActionName = "CursorClick"; pad.PressIconPrefab = press; pad.MoveIconPrefab = move; pad.PutIconPrefab = put;
                return block;
            });
            Room("Grid", false, grid.gameObject);
            // Before the Menu press no icon is showing.
            var log = new List<string> { Shown() };
            Press("Menu");
            log.Add(Shown());
            // The click is held while the cursor is pushed right for 0.5 s. Then the axis is
            // released and two frames let the icons update before they are read.
            ReInput.StandInPress("CursorClick");
            ReInput.StandInSetAxis("CursorMoveRight", 1f);
            StandIn.Run(0.5f);
            ReInput.StandInSetAxis("CursorMoveRight", 0f);
            StandIn.Frame(2);
            log.Add(Shown());
            ReInput.StandInRelease("CursorClick");
            StandIn.Run(0.5f);
            log.Add(Shown());

            // While the block is held only the move icon shows. After release the press icon comes
            // back and the block sits in cell 2.
            Assert.Equal(new[] { "", "PressIcon", "MoveIcon", "PressIcon" }, log);
            Assert.Equal(2, grid.Items[0].X);
        }

        [Fact]
        public void ASliderDraggedByTheGamepadWithNoPressActionShowsTheMoveAndPutIconsTogether()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            GamepadIcons(out var press, out var move, out var put);
            GameObject go = Box("Slider", 0, 0, 60);
            go.AddComponent<DragableObject>();
            var path = go.AddComponent<DG.Tweening.DOTweenPath>();
            path.pathType = DG.Tweening.PathType.Linear;
            // A linear path from x −200 to x 200 is the track the slider moves along.
            path.wps.Add(new Vector3(-200, 0, 0)); path.wps.Add(new Vector3(200, 0, 0));
            go.AddComponent<PuzzleSlider>();
            var pad = go.AddComponent<PuzzleSlider_Gamepad>();
            // No press action name is set on this component, unlike the grid block's, and with
            // none set the move and put icons are expected to show together.
            pad.PressIconPrefab = press; pad.MoveIconPrefab = move; pad.PutIconPrefab = put;
            // The 700-pixel board with a DropZone lies under the whole path, so the release counts
            // as a drop.
            GameObject board = Box("Board", 0, 0, 700);
            board.AddComponent<DropZone>();
            Room("Slider", false, board, go);
            Press("Menu");
            var log = new List<string> { Shown() };
            ReInput.StandInPress("CursorClick");
            ReInput.StandInSetAxis("CursorMoveRight", 1f);
            StandIn.Run(0.3f);
            ReInput.StandInSetAxis("CursorMoveRight", 0f);
            StandIn.Frame(2);
            log.Add(Shown());
            ReInput.StandInRelease("CursorClick");
            StandIn.Run(0.5f);

            Assert.Equal(new[] { "PressIcon", "MoveIcon,PutIcon" }, log);
            // After release no icon whose name contains "Move" remains.
            Assert.DoesNotContain("Move", Shown());
            // 0.3 s of pushing right is expected to leave the slider between x 40 and 70 on its
            // path.
            Assert.InRange(go.transform.position.x, 40f, 70f);
        }

        [Fact]
        public void WithTheGamepadTheDiaryResumesTheStartedDiaryTutorialOnceAtStageOneAndAModeClickAdvancesIt()
        {
            GameHost.Boot();
            gzApplication.Params.IsGamepadEnabled = true;
            // HudTests.Tut is given the tutorial name "Diary" and the number 3.
            HudTests.Tut("Diary", 3);
            // The started flag is saved under "Gate_Gate" before the diary opens, which is what
            // the diary tutorial resumes from.
            Profile.SaveLocalVar<bool>("DiaryTutorialStarted", true, "Gate_Gate");
            Room("Hud", false);
            Press("Menu");
            TutorialsManager tutorials = TutorialsManager.GetInstance();
            // The builder makes new objects on every call, because the diary scene is loaded twice
            // and each load needs its own mode button and tutorial helper.
            System.Func<GameObject[]> diary = () =>
            {
                GameObject mode = Box("Mode", 0, 200);
                mode.AddComponent<CollectionMode>();
                mode.AddComponent<GamepadButton>().ActionName = "DiaryMode";
                GameObject helper = Go("Tutorial");
                helper.SetActive(false);
                helper.AddComponent<ZENNOTO.DiaryTutorialGamepad>();
                return new[] { mode, helper };
            };
            Room("Diary", false, diary());
            StandIn.Run(0.3f);
            Assert.True(tutorials.IsTutorialStarted("Diary"));
            Assert.Equal(1, tutorials.TutorialCurrentStage());
            // The mode button's DiaryMode action moves the tutorial on from stage 1 to stage 2.
            Press("DiaryMode");
            Assert.Equal(2, tutorials.TutorialCurrentStage());
            PRIRATIX.SceneManager.Instance.UnloadScene("Diary");
            StandIn.Frame(2);
            // Unloading the diary is expected to leave no tutorial running.
            Assert.False(tutorials.IsTutorialStarted());

            Room("Diary", false, diary());
            StandIn.Run(0.3f);
            // On the second opening the tutorial is not started again. The saved
            // "DiaryTutorialContinued" flag records that it has already been resumed once.
            Assert.False(tutorials.IsTutorialStarted());
            Assert.True(Profile.LoadLocalVar<bool>("DiaryTutorialContinued", "Gate_Gate"));
        }
    }
}
