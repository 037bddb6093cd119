/*
 * Tests of the cutscene skip button and of a video's start delay. LoadHiddenSkipCutscene registers
 * a "Cut" scene holding an advCutscene and a "Movie_widescreen" scene holding the interface, its
 * hidden skip button and a full-screen click catcher. It then starts only "Cut" through
 * GameManager, so the interface scene must be loaded by the cutscene start. Three frames follow,
 * and the helper returns the two objects the tests watch.
 */
using Adv;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CutsceneTests
    {
        // A cutscene whose skip button stays hidden until the screen is clicked twice or 5 seconds pass.
        static (GameObject skip, GameObject screen) LoadHiddenSkipCutscene()
        {
            GameObject skip = null, screen = null;
            GameHost.AddScene("Cut", () =>
            {
                var cut = new GameObject("cut");
                var c = cut.AddComponent<advCutscene>();
                // The fixed 60-second duration keeps the cutscene running well past the 5-second
                // threshold being tested.
                c.ShowSkipAfterClicks = 2; c.ShowSkipAfterSeconds = 5f; c.FixedDuration = true; c.Duration = 60f;
                return new[] { cut };
            });
            GameHost.AddScene("Movie_widescreen", () =>
            {
                var ui = new GameObject("interface");
                var itf = ui.AddComponent<advCutsceneInterface>();
                skip = new GameObject("skip");
                skip.AddComponent<BoxCollider>();
                itf.SkipButton = skip.AddComponent<advCutsceneSkipButton>();
                screen = new GameObject("screen");
                screen.transform.position = new Vector3(0, 0, 1);
                screen.AddComponent<BoxCollider>().size = new Vector3(20, 20, 1);
                // The screen's UIButton calls OnScreenClick on the interface by name, so each
                // click on the 20x20 collider counts towards ShowSkipAfterClicks.
                screen.AddComponent<UIButton>().onClick.Add(new EventDelegate(itf, "OnScreenClick"));
                itf.ScreenButton = screen;
                return new[] { SceneTests.UICam(), ui, skip, screen };
            });
            GameManager.Instance.StartCutscene("Cut", false);
            StandIn.Frame(3);
            return (skip, screen);
        }

        [Fact]
        public void AHiddenSkipButtonShowsAfterTheSetNumberOfScreenClicks()
        {
            GameHost.Boot();
            var (skip, screen) = LoadHiddenSkipCutscene();
            Assert.False(skip.activeSelf);
            Assert.True(screen.activeSelf);

            StandIn.Click(new Vector2(640, 360));
            Assert.False(skip.activeSelf);
            // The second click reaches ShowSkipAfterClicks = 2; the skip button appears and the
            // click catcher hides.
            StandIn.Click(new Vector2(640, 360));
            Assert.True(skip.activeSelf);
            Assert.False(screen.activeSelf);
        }

        [Fact]
        public void AHiddenSkipButtonShowsByItselfAfterTheSetTime()
        {
            GameHost.Boot();
            var (skip, screen) = LoadHiddenSkipCutscene();
            // At 4.5 s the 5-second threshold has not passed; one more second crosses it.
            StandIn.Run(4.5f);
            Assert.False(skip.activeSelf);
            StandIn.Run(1f);
            Assert.True(skip.activeSelf);
            Assert.False(screen.activeSelf);
        }

        [Fact]
        public void AVideoWaitsOutItsStartDelayBeforeItPlays()
        {
            GameHost.Boot();
            MoviePlayer player = null;
            GameHost.LoadScene("Cutscene", () =>
            {
                var go = new GameObject("B");
                (player = go.AddComponent<MoviePlayer>()).StandInDuration = 1f;
                var video = go.AddComponent<Video>();
                video.VideoPath = "B"; video.PlayOnStart = true; video.StartDelayInSeconds = 1f;
                return new[] { go };
            });
            // At 0.5 s the 1-second start delay still holds the player back; at 1.5 s it is
            // playing.
            StandIn.Run(0.5f);
            Assert.False(player.StandInIsPlaying);
            StandIn.Run(1f);
            Assert.True(player.StandInIsPlaying);
        }
    }
}
