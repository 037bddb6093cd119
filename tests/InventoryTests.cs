/*
 * Exercises the inventory from pickup to use. Items are ScriptableObject instances with their own
 * icon transform. They are registered with the inventory and actions managers together with the
 * actions that give or use them. The tests then place spots for those actions in a "Hall" level
 * that always includes the inventory bar. Every test calls GameHost.Boot first, then drives
 * clicks, drags and timed runs. Ownership is checked through
 * advInventoryManager.LoadPlayerHaveItem and display through the bar's active visual items.
 */
using System.Linq;
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InventoryTests
    {
        /// <summary>
        /// TotalCount is the number of parts to collect: the default of 1 makes a whole item, while
        /// Item("Map", 3) needs three separate take actions before it counts as owned.
        /// </summary>
        static advInventoryItem Item(string name, int parts = 1)
        {
            advInventoryItem item = ScriptableObject.CreateInstance<advInventoryItem>();
            item.Name = name; item.TotalCount = parts;
            item.ItemPrefab = new GameObject(name + "Icon").transform;
            return item;
        }

        /// The inventory bar as the gameplay menu holds it, under a UI root scaled to world units.
        static advInventoryVisual Bar()
        {
            // The object starts inactive so the component is added and configured before Unity
            // runs its Awake or OnEnable, which happens only once it is activated.
            var go = new GameObject("Inventory"); go.SetActive(false);
            go.transform.position = new Vector3(-4f, -4f, 0f);
            // At the 0.01 scale, the ItemSize of 100 local units spans one world unit across.
            go.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
            advInventoryVisual bar = go.AddComponent<advInventoryVisual>();
            // The bar reads the same inventory singleton that Register fills, so it shows what the
            // tests grant through the manager.
            bar.Inventory = advInventoryManager.GetInstance();
            bar.ItemSize = new Vector2(100, 100); bar.DistanceBetweenItems = 20; bar.NumberOfVisibleItems = 5;
            return bar;
        }

        /// A camera with NGUI's UICamera for the UI layer (5).
        static GameObject UiCamera()
        {
            var go = new GameObject("UI Camera"); go.SetActive(false);
            // The mask 1 << 5 is the bit for layer 5, the layer the docking-pane test puts on its
            // bar and buttons; depth 1 draws after a depth-0 camera.
            Camera cam = go.AddComponent<Camera>(); cam.cullingMask = 1 << 5; cam.depth = 1;
            go.AddComponent<UICamera>();
            return go;
        }

        /// <summary>
        /// The bar is appended after the caller's objects, so every Hall level loads with it next
        /// to its spots.
        /// </summary>
        static advInventoryVisual Hall(params object[] objects)
        {
            advInventoryVisual bar = Bar();
            Level.Load("Hall", objects.Append(bar).ToArray());
            return bar;
        }

        /// <summary>
        /// Catalogue is given each manager and the field name under which the items and actions are
        /// set.
        /// </summary>
        static void Register(advInventoryItem[] items, params advAction[] actions)
        {
            Level.Catalogue(advInventoryManager.GetInstance(), "SerializedItems", items);
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", actions);
        }

        /// <summary>
        /// Take and Use differ only in the field they set: RecieveItem for an action that hands the
        /// item over, UseItem for one that needs it.
        /// </summary>
        static advAction Take(string name, advInventoryItem item) { advAction a = Level.Action(name); a.RecieveItem = item; return a; }

        static advAction Use(string name, advInventoryItem item) { advAction a = Level.Action(name); a.UseItem = item; return a; }

        /// <summary>
        /// Returns the one visual for the item that is active in the hierarchy, or null when there
        /// is none; the bool check on v skips destroyed visuals, and SingleOrDefault throws if two
        /// active visuals show the same item.
        /// </summary>
        static advInventoryItemVisual Shown(advInventoryVisual bar, advInventoryItem item)
            => bar.GetVisualItems().SingleOrDefault(v => v && v.InventoryItem == item && v.gameObject.activeInHierarchy);

        static bool Owned(advInventoryItem item) => advInventoryManager.LoadPlayerHaveItem(item);

        [Fact]
        public void PickingUpAnItemAddsItToTheInventoryAndTheBarShowsIt()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key");
            advAction take = Take("TakeKey", key);
            Register(new[] { key }, take);
            advActionMB spot = Level.Spot(take, 2f);
            advInventoryVisual bar = Hall(spot);

            Level.Click(spot);

            Assert.True(Owned(key));
            // The icon must sit under the bar's transform, not merely exist somewhere.
            Assert.True(Shown(bar, key).transform.IsChildOf(bar.transform));
        }

        [Fact]
        public void DraggingAnItemOntoItsTargetRunsTheActionAndConsumesTheItem()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key");
            advAction take = Take("TakeKey", key), open = Use("OpenDoor", key);
            Register(new[] { key }, take, open);
            advActionMB keySpot = Level.Spot(take, -6f, 3f), door = Level.Spot(open, 4f, 2f);
            advInventoryVisual bar = Hall(keySpot, door);
            Level.Click(keySpot);

            // The drag starts from the icon the earlier click put in the bar; if that click had
            // not added it, Shown would return null here.
            Level.Drag(Shown(bar, key), door);

            Assert.True(open.GetExecuted());
            // No other action uses the key, so the one successful use removes it from both
            // ownership and the bar.
            Assert.False(Owned(key));
            Assert.Null(Shown(bar, key));
        }

        [Fact]
        public void AMultiPartItemIsAssembledFromAllItsParts()
        {
            GameHost.Boot();
            advInventoryItem map = Item("Map", 3);
            advAction[] takes = { Take("TakePart1", map), Take("TakePart2", map), Take("TakePart3", map) };
            Register(new[] { map }, takes);
            advActionMB[] spots = { Level.Spot(takes[0], -6f), Level.Spot(takes[1], 0f), Level.Spot(takes[2], 6f) };
            advInventoryVisual bar = Hall(spots[0], spots[1], spots[2]);
            // The effect is assigned after Hall returns but before any part is picked up.
            bar.ItemAddEffect = new GameObject("FlyIn").AddComponent<gzEffect>();

            Level.Click(spots[0]);
            Level.Click(spots[1]);
            StandIn.Run(0.5f);
            // counter is kept so its state after the third part can be read on the same object:
            // after two of three parts it reads "2/3", the map is not owned and its icon cannot be
            // dragged yet.
            GameObject counter = Shown(bar, map).InventoryItemPlace.FoundedPartsCount;
            Assert.Equal("2/3", counter.GetComponent<UILabel>().text);
            Assert.False(Owned(map));
            Assert.False(Shown(bar, map).GetDrag().enabled);
            Level.Click(spots[2]);
            StandIn.Run(0.5f);

            Assert.True(Owned(map));
            // Three pickups of one item must leave a single visual, not one per part.
            Assert.Single(bar.GetVisualItems());
            Assert.True(Shown(bar, map).GetDrag().enabled);
            Assert.False(counter.activeSelf);
        }

        [Fact]
        public void TheOpenButtonSlidesTheInventoryPaneInItClosesAfterItsStandTimeUnlessLocked()
        {
            GameHost.Boot();
            advInventoryVisual bar = Bar();
            // Layer 5 puts the bar, and below it both buttons, inside the UI camera's culling
            // mask.
            bar.gameObject.layer = 5;
            TweenPosition slide = bar.gameObject.AddComponent<TweenPosition>();
            // The tween moves the bar from y -5 to its resting y -4 over 0.5; it starts disabled
            // so nothing moves until the pane opens.
            slide.from = new Vector3(-4f, -5f, 0f); slide.to = new Vector3(-4f, -4f, 0f); slide.duration = 0.5f; slide.enabled = false;
            advDockingPane pane = bar.gameObject.AddComponent<advDockingPane>();
            GameObject button = Level.Obj("OpenInventory", 7f, -4f), lockButton = Level.Obj("LockInventory", 7f, 3f);
            button.layer = lockButton.layer = 5;
            var open = button.AddComponent<advButton_OpenDockingPane>();
            open.DockingPane = pane; open.DockingPaneStandTime = 3f;
            pane.ButtonToLock = lockButton.AddComponent<UIToggle>();
            lockButton.AddComponent<advButton_LockDockingPane>().DockingPane = pane;
            Level.Load("Hall", UiCamera(), bar, button, lockButton);
            Level.Click(open);
            // 0.6 is longer than the 0.5 tween, so the pane is expected Opened; the next 3.6
            // passes the stand time of 3, after which it must be Closed.
            StandIn.Run(0.6f);
            Assert.Equal(advDockingPane.States.Opened, pane.State);
            StandIn.Run(3.6f);
            Assert.Equal(advDockingPane.States.Closed, pane.State);

            // Second round: open, then click the lock toggle; the pane must still be Opened after
            // 5, well past the stand time of 3.
            Level.Click(open);
            Level.Click(lockButton.transform);
            StandIn.Run(5f);

            Assert.True(pane.Locked);
            Assert.Equal(advDockingPane.States.Opened, pane.State);
        }

        [Fact]
        public void AnItemReceivedWithThePanelIsShownThereThenTheBarGetsIt()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key");
            advAction take = Take("TakeKey", key);
            Register(new[] { key }, take);
            advActionMB spot = Level.Spot(take, 2f);
            // This flag sends the pickup through the ItemAddPanel scene, which is why the bar
            // shows no key right after the click.
            spot.bReceiveItemWithPanel = true;
            var effect = new GameObject("FlyFromPanel").AddComponent<gzEffect>();
            GameObject shownInPanel = null;
            // Records the GameObject the panel displays so its name can be checked after the
            // click.
            advInventoryItemAddPanel.OnShown += (panel, item) => shownInPanel = item;
            // The panel is built only when its scene loads; ItemPlace is parented with
            // worldPositionStays false so it keeps its local placement under the panel.
            GameHost.AddScene("ItemAddPanel", () =>
            {
                var go = new GameObject("ItemAddPanel"); go.SetActive(false);
                var place = new GameObject("ItemPlace"); place.transform.SetParent(go.transform, false);
                var panel = go.AddComponent<advInventoryItemAddPanel>();
                panel.ItemPlace = place.transform; panel.ItemEffectFromPanelPrefab = effect;
                go.SetActive(true);
                return new[] { go };
            });
            advInventoryVisual bar = Hall(spot);
            // Must match the scene name registered with AddScene above, and is set before the
            // click that needs it.
            bar.ItemAddPanelName = "ItemAddPanel";

            Level.Click(spot);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("ItemAddPanel"));
            Assert.Equal("Key(Clone)", shownInPanel.name);
            Assert.Null(Shown(bar, key));
            StandIn.Run(1.5f);

            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("ItemAddPanel"));
            Assert.NotNull(Shown(bar, key));
        }

        [Fact]
        public void AnItemStaysWhileAnotherPendingActionNeedsItAndGoesAfterItsLastUse()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key");
            advAction door = Use("OpenDoor", key), chest = Use("OpenChest", key);
            Register(new[] { key }, door, chest);
            advInventoryManager.AddPlayerItem(key);
            advActionMB doorSpot = Level.Spot(door, 4f, 2f), chestSpot = Level.Spot(chest, -4f, 2f);
            advInventoryVisual bar = Hall(doorSpot, chestSpot);

            // The first use leaves the key owned because the chest action, not yet run, still uses
            // it; only the second drag removes it.
            Level.Drag(Shown(bar, key), doorSpot);
            Assert.True(door.GetExecuted());
            Assert.True(Owned(key));
            Level.Drag(Shown(bar, key), chestSpot);

            Assert.True(chest.GetExecuted());
            Assert.False(Owned(key));
        }

        [Fact]
        public void AnItemDroppedOnAZoneThatWantsAnotherItemIsRefusedWithAHintAndGoesBackToItsSlot()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key"), coin = Item("Coin");
            // The door needs the coin, while the player holds only the key.
            advAction door = Use("OpenDoor", coin);
            Register(new[] { key, coin }, door);
            advInventoryManager.AddPlayerItem(key);
            advActionMB doorSpot = Level.Spot(door, 4f, 2f);
            advInventoryVisual bar = Hall(doorSpot);
            // The slot position is taken before the drag so the refused key can be checked for a
            // return to exactly this place.
            Vector3 slot = Shown(bar, key).transform.position;

            Level.Drag(Shown(bar, key), doorSpot);

            Assert.False(door.GetExecuted());
            Assert.True(Owned(key));
            Assert.Equal(slot, Shown(bar, key).transform.position);
            Assert.Equal("Panels/ID_Adventure_Wrong_click_0", Object.FindObjectOfType<advTutorialPanel>().text);
        }

        [Fact]
        public void AnItemTakenByAClickIsUsedByAClickOnItsTarget()
        {
            GameHost.Boot();
            advInventoryItem key = Item("Key");
            advAction open = Use("OpenDoor", key);
            Register(new[] { key }, open);
            advInventoryManager.AddPlayerItem(key);
            advActionMB door = Level.Spot(open, 4f, 2f);
            advInventoryVisual bar = Hall(door);

            // Click-to-use path: click the icon, move the pointer over the door and let two frames
            // pass, then click the door.
            Level.Click(Shown(bar, key));
            StandIn.MouseMove(Level.Screen(door)); StandIn.Frame(2);
            Level.Click(door);

            Assert.True(open.GetExecuted());
            Assert.False(Owned(key));
        }
    }
}
