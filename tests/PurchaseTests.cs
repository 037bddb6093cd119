/*
 * Drives the demo-end paywall through the in-app purchase flow. Each test boots the game host and
 * registers three scenes: a main menu, a paywall with a clickable Buy object under a UI camera,
 * and a purchase notification scene. It then loads a level holding IapDemoEnd and clicks Buy. The
 * result is read from which scenes are loaded, the AndroidIapManager's GameUnlocked flag, the SKUs
 * the OpenIAB store was asked for and the notification label's text. Network reachability and
 * store success are set on Application and OpenIAB before the click.
 */
using OnePF;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PurchaseTests
    {
        /// <summary>
        /// Both are assigned only when the PayWall scene is built, so ClickBuy works only after the
        /// paywall has been shown.
        /// </summary>
        static Camera cam;
        static GameObject buy;

        static bool Loaded(string scene) { return PRIRATIX.SceneManager.IsSceneLoaded(scene); }
        /// <summary>
        /// The cast throws if IapManager's current manager is not an AndroidIapManager.
        /// </summary>
        static bool Unlocked => ((AndroidIapManager)IapManager.Instance.GetManager()).GameUnlocked;

        // The menu and the paywall panel as their scenes hold them; then a level where the demo ends.
        static void PlayToTheDemoEnd()
        {
            // Starts reachable so a purchase click gets as far as the store; the offline test
            // changes this after the paywall is up.
            Application.StandInReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GameHost.AddScene("MainMenu", () =>
            {
                var menu = new GameObject("MainMenu");
                menu.SetActive(false);
                // Set while the object is inactive so the value is in place before Unity runs the
                // component's Awake and OnEnable on activation.
                menu.AddComponent<MainMenu>().ShowDevDemoPanel = false;
                menu.SetActive(true);
                return new[] { menu };
            });
            GameHost.AddScene("PayWall", () =>
            {
                var camGo = new GameObject("UI Camera");
                camGo.transform.position = new Vector3(0, 0, -10);
                cam = camGo.AddComponent<Camera>();
                camGo.AddComponent<UICamera>();
                var wall = new GameObject("PayWall");
                wall.AddComponent<IapDemoEndPayWall>();
                buy = new GameObject("Buy");
                buy.AddComponent<BoxCollider>();
                buy.AddComponent<IapPurchaseClick>();
                return new[] { camGo, wall, buy };
            });
            GameHost.AddScene("IapPurchase", () =>
            {
                var note = new GameObject("IapNotification");
                note.AddComponent<IapNotification>().mLabel = new GameObject("Text").AddComponent<UILabel>();
                return new[] { note };
            });
            // With the game locked, this load is expected not to stick: IapDemoEnd leaves MainMenu
            // and PayWall loaded instead, as the first test asserts.
            GameHost.LoadScene("Act2_Gate", () => new[] { new GameObject("DemoEnd").AddComponent<IapDemoEnd>().gameObject });
            StandIn.Frame(5);
        }

        static void ClickBuy()
        {
            // Clicks are given in screen pixels, so the Buy object's world position is projected
            // through the paywall camera, which sits at z -10 looking at the origin.
            Vector3 s = cam.WorldToScreenPoint(buy.transform.position);
            StandIn.Click(new Vector2(s.x, s.y));
            StandIn.Frame(3);
        }

        [Fact]
        public void AnUnpaidGameShowsThePayWallAtTheDemoEndAndACancelledPurchaseKeepsItLocked()
        {
            GameHost.Boot();
            PlayToTheDemoEnd();
            Assert.False(Loaded("Act2_Gate"));
            Assert.True(Loaded("MainMenu"));
            Assert.True(Loaded("PayWall"));

            ClickBuy();
            // By default the store does not report success, so the request is made but nothing is
            // unlocked and the paywall stays.
            Assert.Equal(OpenIAB.StandInMappedSkus, OpenIAB.StandInPurchaseRequests);   // the SKU the game set the store up with
            Assert.False(Unlocked);
            Assert.True(Loaded("PayWall"));
            Assert.False(Loaded("IapPurchase"));
        }

        [Fact]
        public void OnlyASucceedingStorePurchaseUnlocksTheGame()
        {
            GameHost.Boot();
            PlayToTheDemoEnd();
            // Set before the click so the request ClickBuy makes comes back as a success.
            OpenIAB.StandInPurchasesSucceed = true;
            ClickBuy();

            Assert.True(Unlocked);
            Assert.False(Loaded("PayWall"));
            Assert.True(Loaded("IapPurchase"));
            Assert.Equal("Panels/ID_THANK_PURCHASE", Object.FindObjectOfType<IapNotification>().mLabel.text);

            // The demo end lets an unlocked game go on.
            GameHost.LoadScene("Act2_Gate", () => new[] { new GameObject("DemoEnd").AddComponent<IapDemoEnd>().gameObject });
            // The same five frames as in PlayToTheDemoEnd; this time Act2_Gate stays loaded,
            // unlike the locked run.
            StandIn.Frame(5);
            Assert.True(Loaded("Act2_Gate"));
        }

        [Fact]
        public void OfflineAPurchaseShowsTheNetworkErrorWithoutAskingTheStore()
        {
            GameHost.Boot();
            PlayToTheDemoEnd();
            // Changed after the paywall is up, so only the purchase click sees the network as
            // unreachable.
            Application.StandInReachability = NetworkReachability.NotReachable;
            OpenIAB.StandInPurchasesSucceed = true;
            ClickBuy();

            // Empty even though purchases would succeed, so reachability is checked before the
            // store is asked.
            Assert.Empty(OpenIAB.StandInPurchaseRequests);
            Assert.False(Unlocked);
            Assert.Equal("Panels/ID_SYSTEMERROR_NET", Object.FindObjectOfType<IapNotification>().mLabel.text);
        }
    }
}
