/*
 * Tests scene loading and unloading, level and zoom switching, panels, modal windows, cutscenes,
 * sequences, fade effects and the loading pipeline. Each test starts with GameHost.Boot. It
 * registers scene builders with GameHost.AddScene, or loads a scene at once with
 * GameHost.LoadScene. It then drives frames, time and clicks through StandIn and asserts on
 * SceneManager, GameManager and component state. Small builders make a UI camera, clickable
 * buttons and cutscene objects, and ScreenOf gives the screen point that StandIn.Click takes.
 * Tests subscribe to static events such as OnLockGameplay or OnCutsceneEndBroadcast to record what
 * happened and in what order.
 */
using System.Collections.Generic;
using System.Xml;
using Adv;
using PRIRATIX;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;
using SM = PRIRATIX.SceneManager;

namespace Game.Tests
{
    public class SceneTests
    {
        /// <summary>
        /// Expression-bodied, so GameManager.Instance is read on every use rather than cached in a
        /// field.
        /// </summary>
        static GameManager GM => GameManager.Instance;

        /// <summary>
        /// Builds an orthographic camera carrying UICamera, which the click tests put into the
        /// scene they load. It is internal rather than private, so other test classes in the
        /// assembly can call it.
        /// </summary>
        internal static GameObject UICam()
        {
            var cam = new GameObject("UI Camera");
            cam.AddComponent<Camera>().orthographic = true;
            cam.AddComponent<UICamera>();
            return cam;
        }

        /// <summary>
        /// Places a button of type T at pos with a 1×1×1 BoxCollider, which gives it a unit-sized
        /// hit area around that point. Callers configure T afterwards through GetComponent.
        /// </summary>
        static GameObject Button<T>(string name, Vector3 pos) where T : ButtonBase
        {
            var go = new GameObject(name);
            go.transform.position = pos;
            go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            go.AddComponent<T>();
            return go;
        }

        /// <summary>
        /// Projects the object's world position through the first entry of Camera.allCameras and
        /// drops z. The result is only the right click point when that first camera is the one the
        /// button is seen through.
        /// </summary>
        static Vector2 ScreenOf(GameObject go)
        {
            Vector3 p = Camera.allCameras[0].WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }

        // A cutscene object as a cutscene scene holds it: a movie player, its Video and the advCutscene.
        static GameObject Cutscene(string name, float videoSeconds)
        {
            var go = new GameObject(name);
            // StandInDuration sets how long the movie player's video runs, and the tests choose it
            // to time when the cutscene ends.
            go.AddComponent<MoviePlayer>().StandInDuration = videoSeconds;
            var video = go.AddComponent<Video>();
            // The video path reuses the object name, and PlayOnStart lets playback begin without
            // an explicit call.
            video.VideoPath = name; video.PlayOnStart = true;
            // Keeping HideSkipButton false leaves the skip button available, which the skip-button
            // test clicks.
            go.AddComponent<advCutscene>().HideSkipButton = false;
            return go;
        }

        /// <summary>
        /// UnloadScene returns true at once, but the panel only disappears after two frames. The
        /// check panel == null relies on Unity's overloaded equality, which is true for a destroyed
        /// object.
        /// </summary>
        [Fact]
        public void UnloadSceneRemovesALoadedPanel()
        {
            GameHost.Boot();
            RootObject panel = GameHost.LoadScene("Options", () => new[] { new GameObject("options") });

            Assert.True(SM.Instance.UnloadScene("Options"));
            StandIn.Frame(2);

            Assert.True(panel == null);
            Assert.False(SM.IsSceneLoaded("Options"));
            Assert.Null(GameObject.Find("options"));
        }

        /// <summary>
        /// Traces a 1 s lock. After one frame it is set, and after 0.9 s of StandIn.Run it still
        /// holds. The next 0.2 s passes the 1 s mark, so it is released. OnLockGameplay must fire
        /// exactly twice, true then false, and not once per frame.
        /// </summary>
        [Fact]
        public void LockGameplayForAWhileHoldsTheLockForThatTime()
        {
            GameHost.Boot();
            var locks = new List<bool>();
            GameManager.OnLockGameplay += b => locks.Add(b);
            GM.LockGameplayForAWhile(1f);
            StandIn.Frame();
            Assert.True(GM.LockGameplay);
            StandIn.Run(0.9f);
            Assert.True(GM.LockGameplay);
            StandIn.Run(0.2f);
            Assert.False(GM.LockGameplay);
            Assert.Equal(new[] { true, false }, locks);
        }

        /// <summary>
        /// Hall is started with false as the second argument, while Garden uses the default path.
        /// The asserts show that default path locks gameplay and disables UI buttons immediately,
        /// then finishes within 3 s with its FadeSimple destroyed.
        /// </summary>
        [Fact]
        public void StartLevelReplacesTheLevelBehindAFaderAndSavesIt()
        {
            GameHost.Boot();
            GameHost.AddScene("Hall", () => new[] { new GameObject("hall") });
            GameHost.AddScene("Garden", () => new[] { new GameObject("garden") });
            var activated = new List<string>();
            GameManager.OnLevelActivated += (l, zoom) => activated.Add(l.name + (zoom ? "+zoom" : ""));
            GM.StartLevel("Hall", false);
            GameObject button = null;
            GameHost.LoadScene("Inventory", () => new[] { button = Button<Button_ClosePanel>("b", Vector3.zero) });
            // UIButton is added so this button is among those the level switch disables and
            // re-enables.
            button.AddComponent<UIButton>();

            GM.StartLevel("Garden");
            Assert.True(GM.LockGameplay);
            // Checked before any frame runs, so the switch disables buttons synchronously inside
            // StartLevel.
            Assert.False(button.GetComponent<ButtonBase>().IsButtonEnabled());
            StandIn.Run(3f);

            // OnLevelActivated must fire once per level, with zoom false both times, so neither
            // entry gets the "+zoom" suffix. Afterwards Hall is unloaded, Garden is the current
            // GameLevel, it is saved as LastLevelName, and nothing is left paused or locked.
            Assert.Equal(new[] { "Hall", "Garden" }, activated);
            Assert.False(SM.IsSceneLoaded("Hall"));
            Assert.Equal("Garden", GM.GetCurrentLevelName());
            Assert.Equal(RootObject.SceneType.GameLevel, SM.GetLoadedScene("Garden").sceneType);
            Assert.Equal("Garden", GM.LastLevelName);
            Assert.False(GM.LockGameplay);
            Assert.False(gzApplication.IsPaused);
            Assert.True(button.GetComponent<ButtonBase>().IsButtonEnabled());
            Assert.Null(Object.FindObjectOfType<FadeSimple>());
        }

        /// <summary>
        /// Hall_Zoom is started with true as the third argument, over Hall. SetZoomVisible(false)
        /// deactivates its root and makes Hall current again. Starting it once more must reactivate
        /// that same RootObject rather than load a second copy, which the Single check over
        /// GameLevel scenes named Hall_Zoom proves. SetZoomVisible returns false for a scene that
        /// is not loaded.
        /// </summary>
        [Fact]
        public void AHiddenZoomIsShownAgainInsteadOfBeingLoadedTwice()
        {
            GameHost.Boot();
            GameHost.AddScene("Hall", () => new[] { new GameObject("hall") });
            GameHost.AddScene("Hall_Zoom", () => new[] { new GameObject("zoom") });
            GM.StartLevel("Hall", false);
            StandIn.Frame(2);
            GM.StartLevel("Hall_Zoom", false, true);
            StandIn.Frame(2);
            RootObject zoom = SM.GetLoadedScene("Hall_Zoom");

            Assert.True(GM.SetZoomVisible("Hall_Zoom", false));
            Assert.False(zoom.gameObject.activeSelf);
            Assert.Equal("Hall", GM.GetCurrentLevelName());

            GM.StartLevel("Hall_Zoom", false, true);
            StandIn.Frame(2);
            Assert.True(zoom.gameObject.activeSelf);
            Assert.Equal("Hall_Zoom", GM.GetCurrentLevelName());
            Assert.Single(SM.GetLoadedScenesByType(RootObject.SceneType.GameLevel).FindAll(s => s.name == "Hall_Zoom"));
            Assert.False(GM.SetZoomVisible("Nowhere", true));
        }

        /// <summary>
        /// The open button's SceneName points at Options, so clicking it loads the scene that
        /// AddScene registered. The close button sits at x = 3 so the two unit hit areas never
        /// overlap. Closing must unload only Options and leave Menu loaded.
        /// </summary>
        [Fact]
        public void AddPanelButtonOpensAPanelWhoseCloseButtonClosesIt()
        {
            GameHost.Boot();
            GameObject open = null, close = null;
            GameHost.LoadScene("Menu", () =>
            {
                open = Button<Button_AddPanel>("open", Vector3.zero);
                open.GetComponent<Button_AddPanel>().SceneName = "Options";
                return new[] { UICam(), open };
            });
            GameHost.AddScene("Options", () => new[] { close = Button<Button_ClosePanel>("close", new Vector3(3, 0, 0)) });

            StandIn.Click(ScreenOf(open));
            StandIn.Frame(2);
            Assert.True(SM.IsSceneLoaded("Options"));

            StandIn.Click(ScreenOf(close));
            StandIn.Frame(2);
            Assert.False(SM.IsSceneLoaded("Options"));
            Assert.True(SM.IsSceneLoaded("Menu"));
        }

        /// <summary>
        /// Loading a scene that holds a ModalWindow must disable the Menu button within three
        /// frames. Unloading that scene must re-enable the button within two frames.
        /// </summary>
        [Fact]
        public void AModalWindowDisablesTheOtherScenesButtonsUntilItCloses()
        {
            GameHost.Boot();
            GameObject open = null;
            GameHost.LoadScene("Menu", () =>
            {
                open = Button<Button_AddPanel>("open", Vector3.zero);
                open.AddComponent<UIButton>();
                open.GetComponent<Button_AddPanel>().SceneName = "Quit";
                return new[] { UICam(), open };
            });
            GameHost.AddScene("Quit", () => { var w = new GameObject("window"); w.AddComponent<ModalWindow>(); return new[] { w }; });
            StandIn.Click(ScreenOf(open));
            StandIn.Frame(3);
            Assert.False(open.GetComponent<Button_AddPanel>().IsButtonEnabled());

            SM.Instance.UnloadScene("Quit");
            StandIn.Frame(2);
            Assert.True(open.GetComponent<Button_AddPanel>().IsButtonEnabled());
        }

        /// <summary>
        /// Bonus is loaded beforehand to show that a cutscene removes scenes already present. With
        /// a 1 s video, at 0.7 s Bonus is gone, the movie is playing and no end has fired. By 2.2 s
        /// the end has fired once with skip false, playback has stopped and the gameplay lock is
        /// released.
        /// </summary>
        [Fact]
        public void ACutsceneReplacesTheScenesBehindAFaderAndEndsWhenItsVideoHasPlayed()
        {
            GameHost.Boot();
            GameObject cut = null;
            GameHost.AddScene("Cut", () => new[] { cut = Cutscene("cut", 1f) });
            GameHost.LoadScene("Bonus", () => new[] { new GameObject("bonus") });
            var ends = new List<bool>();
            advCutscene.OnCutsceneEndBroadcast += (c, skip) => ends.Add(skip);

            GM.StartCutscene("Cut");
            StandIn.Run(0.7f);
            Assert.False(SM.IsSceneLoaded("Bonus"));
            Assert.True(cut.GetComponent<MoviePlayer>().StandInIsPlaying);
            Assert.Empty(ends);

            StandIn.Run(1.5f);
            Assert.Equal(new[] { false }, ends);
            Assert.False(cut.GetComponent<MoviePlayer>().StandInIsPlaying);
            Assert.False(GM.LockGameplay);
        }

        /// <summary>
        /// The skip object is only created by Movie_widescreen's builder, so the assert that it is
        /// active after three frames shows that StartCutscene loads that interface scene alongside
        /// Cut. The 30 s video ensures that only the click can end the cutscene.
        /// </summary>
        [Fact]
        public void TheSkipButtonEndsACutsceneAsSkipped()
        {
            GameHost.Boot();
            GameObject cut = null, skip = null;
            GameHost.AddScene("Cut", () => new[] { cut = Cutscene("cut", 30f) });
            GameHost.AddScene("Movie_widescreen", () =>
            {
                var ui = new GameObject("interface");
                skip = Button<advCutsceneSkipButton>("skip", Vector3.zero);
                ui.AddComponent<advCutsceneInterface>().SkipButton = skip.GetComponent<advCutsceneSkipButton>();
                return new[] { UICam(), ui, skip };
            });
            var ends = new List<bool>();
            advCutscene.OnCutsceneEndBroadcast += (c, s) => ends.Add(s);
            GM.StartCutscene("Cut", false);
            StandIn.Frame(3);
            Assert.True(skip.activeSelf);

            StandIn.Click(ScreenOf(skip));
            // Asserted with no frame after the click, so skipping ends the cutscene synchronously
            // with skip true. The extra second afterwards must not add a second end.
            Assert.Equal(new[] { true }, ends);
            Assert.False(cut.GetComponent<MoviePlayer>().StandInIsPlaying);
            StandIn.Run(1f);
            Assert.Single(ends);
        }

        /// <summary>
        /// The five steps are fade in, load Note, fade out, a 1 s pause and unload Note. Note is
        /// absent at 0.3 s and present by 0.6 s, so the first fade ends between those times. It
        /// stays loaded through 1.6 s under the lock. By 2.1 s Note is unloaded, OnComplete has
        /// fired, the runner object is destroyed and the lock is released.
        /// </summary>
        [Fact]
        public void ASequenceRunsItsStepsInTurnUnderAGameplayLock()
        {
            GameHost.Boot();
            GameHost.AddScene("Note", () => new[] { new GameObject("note") });
            var seq = ScriptableObject.CreateInstance<PRIRATIX.Sequence>();
            seq.LockGameplay = true;
            Fader fader = Fader.Create();
            var pause = ScriptableObject.CreateInstance<SequenceEvent_Pause>(); pause.pauseTime = 1f;
            var unload = ScriptableObject.CreateInstance<SequenceEvent_UnloadPanel>(); unload.sceneName = "Note";
            seq.AddSequenceEvent(SequenceEvent_Fader.Create(fader, true));
            seq.AddSequenceEvent(SequenceEvent_LoadPanel.Create("Note", false));
            seq.AddSequenceEvent(SequenceEvent_Fader.Create(fader, false));
            seq.AddSequenceEvent(pause);
            seq.AddSequenceEvent(unload);
            bool complete = false;
            SequenceMB runner = SequenceMB.Create(seq);
            runner.OnComplete += s => complete = true;
            runner.Run();

            StandIn.Run(0.3f);
            Assert.False(SM.IsSceneLoaded("Note"));
            StandIn.Run(0.3f);
            Assert.True(SM.IsSceneLoaded("Note"));
            StandIn.Run(1f);
            Assert.True(SM.IsSceneLoaded("Note"));
            Assert.True(GM.LockGameplay);
            StandIn.Run(0.5f);
            Assert.False(SM.IsSceneLoaded("Note"));
            Assert.True(complete);
            Assert.True(runner == null);
            Assert.False(GM.LockGameplay);

            var steps = ScriptableObject.CreateInstance<PRIRATIX.Sequence>();   // a pause without a time, a fade without a fader
            steps.AddSequenceEvent(ScriptableObject.CreateInstance<SequenceEvent_Pause>());
            steps.AddSequenceEvent(ScriptableObject.CreateInstance<SequenceEvent_Fader>());
            complete = false;
            runner = SequenceMB.Create(steps);
            runner.OnComplete += s => complete = true;
            runner.Run();
            // Steps missing their settings must still let the sequence finish within five frames
            // rather than stall.
            StandIn.Frame(5);
            Assert.True(complete);
        }

        /// <summary>
        /// Adds a disabled 0.5 s TweenPosition towards y = 2, a gzEffect, and a fade component of
        /// type T that points at that gzEffect.
        /// </summary>
        static TweenPosition FadeEffectOn<T>(GameObject go) where T : FadeEffectBase
        {
            var tween = go.AddComponent<TweenPosition>();
            tween.enabled = false; tween.duration = 0.5f; tween.to = new Vector3(0, 2, 0);
            var effect = go.AddComponent<gzEffect>();
            go.AddComponent<T>().FadeEffect = effect;
            return tween;
        }

        /// <summary>
        /// On load, the fade-in object's tween reaches y = 2 within 0.7 s and its gzEffect is
        /// removed, while the fade-out object stays at y = 0. Unloading waits for the 0.5 s
        /// fade-out: the scene is still loaded at 0.25 s and gone by 0.65 s.
        /// </summary>
        [Fact]
        public void APanelFadesInAsItOpensAndIsUnloadedOnlyAfterItsFadeOut()
        {
            GameHost.Boot();
            GameObject shown = null, hidden = null;
            GameHost.LoadScene("Diary", () =>
            {
                shown = new GameObject("shown"); FadeEffectOn<FadeinEffect>(shown);
                hidden = new GameObject("hidden"); FadeEffectOn<FadeoutEffect>(hidden);
                return new[] { shown, hidden };
            });
            StandIn.Run(0.7f);
            Assert.Equal(2f, shown.transform.localPosition.y, 3);
            Assert.Null(shown.GetComponent<gzEffect>());
            Assert.Equal(0f, hidden.transform.localPosition.y, 3);

            SM.Instance.UnloadScene("Diary");
            StandIn.Run(0.25f);
            Assert.True(SM.IsSceneLoaded("Diary"));
            StandIn.Run(0.4f);
            Assert.False(SM.IsSceneLoaded("Diary"));
        }

        /// <summary>
        /// Clicking Button_Start must play Main_Intro_Full_Part1, then Part2 (each a 1 s cutscene),
        /// and then start Intro_Room. The cutscene objects are named part1 and part2, so roots
        /// named after the scenes show that loaded objects sit under a root named for their scene.
        /// Afterwards the menu, every Interface scene and any SequenceMB are gone.
        /// </summary>
        [Fact]
        public void StartOnANewProfilePlaysTheIntroCutscenesThenTheFirstLevel()
        {
            GameHost.Boot();
            GameObject start = null;
            GameHost.LoadScene("MainMenu", () => new[] { UICam(), start = Button<Button_Start>("start", Vector3.zero) });
            GameHost.AddScene("Main_Intro_Full_Part1", () => new[] { Cutscene("part1", 1f) });
            GameHost.AddScene("Main_Intro_Full_Part2", () => new[] { Cutscene("part2", 1f) });
            GameHost.AddScene("Intro_Room", () => new[] { new GameObject("room") });
            var ended = new List<string>();
            advCutscene.OnCutsceneEndBroadcast += (c, s) => ended.Add(c.transform.root.name);

            StandIn.Click(ScreenOf(start));
            StandIn.Run(10f);

            Assert.Equal(new[] { "Main_Intro_Full_Part1", "Main_Intro_Full_Part2" }, ended);
            Assert.False(SM.IsSceneLoaded("MainMenu"));
            Assert.Equal("Intro_Room", GM.GetCurrentLevelName());
            Assert.Equal("Intro_Room", GM.LastLevelName);
            Assert.Empty(SM.GetLoadedScenesByType(RootObject.SceneType.Interface));
            Assert.Null(Object.FindObjectOfType<SequenceMB>());
            Assert.False(GM.LockGameplay);
        }

        /// <summary>
        /// The zoom camera is orthographic with size 360, and its ZoomRect is a 640×360 collider
        /// centred at (640, 360). Against a 1280 by 720 frame, that collider spans x 320 to 960 and
        /// y 180 to 540, which is 0.25 to 0.75 on each axis and matches the expected viewport rect.
        /// </summary>
        [Fact]
        public void AZoomPausesTheLevelFliesInFromTheClickUnderALockFramesItsRectAndCloses()
        {
            GameHost.Boot();
            GameHost.AddScene("Hall", () => new[] { new GameObject("hall") });
            GameObject view = null; tk2dCamera tk = null;
            GameHost.AddScene("Hall_Zoom", () =>
            {
                var cam = new GameObject("zoom camera"); cam.transform.position = new Vector3(0, 0, -10);
                Camera c = cam.AddComponent<Camera>(); c.orthographic = true; c.orthographicSize = 360;
                tk = cam.AddComponent<tk2dCamera>();
                var rect = new GameObject("rect"); rect.transform.position = new Vector3(640, 360, 0);
                rect.AddComponent<BoxCollider2D>().size = new Vector2(640, 360);
                view = new GameObject("view");
                boZoom zoom = view.AddComponent<boZoom>();
                zoom.ZoomCamera = c; zoom.ZoomRect = rect.GetComponent<BoxCollider2D>();
                return new[] { cam, rect, view };
            });
            var closed = new List<string>();
            GameManager.OnZoomClose += l => closed.Add(l.name);
            GM.StartLevel("Hall", false);
            StandIn.Frame(2);
            RootObject hall = SM.GetLoadedScene("Hall");
            // The click is set at (1280, 720), so the view starts far from the centre. After three
            // frames its x is still above 500, and after 1.1 s it has flown to the origin, with
            // the lock released and Hall paused meanwhile.
            GestureManager.Instance.LastClickPosition = new Vector3(1280, 720, 0);

            GM.StartLevel("Hall_Zoom", false, true);
            StandIn.Frame(3);
            Assert.True(view.transform.position.x > 500f);
            Assert.True(GM.LockGameplay);
            Assert.Equal("Hall_Zoom", GM.GetCurrentLevelName());
            Assert.True(hall.bPaused);
            StandIn.Run(1.1f);
            Assert.Equal(Vector3.zero, view.transform.position);
            Assert.False(GM.LockGameplay);
            Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), tk.CameraSettings.rect);

            // CloseZoom restores the full viewport rect at once, before any frame runs. The scene
            // itself unloads within two frames, after which Hall is current and unpaused and
            // OnZoomClose has fired once.
            GM.CloseZoom("Hall_Zoom");
            Assert.Equal(new Rect(0f, 0f, 1f, 1f), tk.CameraSettings.rect);
            StandIn.Frame(2);
            Assert.False(SM.IsSceneLoaded("Hall_Zoom"));
            Assert.Equal("Hall", GM.GetCurrentLevelName());
            Assert.False(hall.bPaused);
            Assert.Equal(new[] { "Hall_Zoom" }, closed);
        }
        [Fact]
        public void TheDoorCutsceneReturnsToTheLevelAndOpensItsChapterDiary()
        {
            // With Sisters_Hall current, RunCutscene on a fresh boCutsceneDoor must load
            // Main_Sisters_Corridor_2 within 1 s. After that 1 s cutscene it must return to
            // Sisters_Hall, open Diary_Sisters and release the gameplay lock.
            GameHost.Boot();
            GameHost.AddScene("Sisters_Hall", () => new[] { new GameObject("hall") });
            GameHost.AddScene("Main_Sisters_Corridor_2", () => new[] { Cutscene("door", 1f) });
            GameHost.AddScene("Diary_Sisters", () => new[] { new GameObject("diary") });
            GM.StartLevel("Sisters_Hall", false);
            StandIn.Frame(2);

            new GameObject("door").AddComponent<boCutsceneDoor>().RunCutscene();
            StandIn.Run(1f);
            Assert.True(SM.IsSceneLoaded("Main_Sisters_Corridor_2"));
            StandIn.Run(5f);

            Assert.False(SM.IsSceneLoaded("Main_Sisters_Corridor_2"));
            Assert.Equal("Sisters_Hall", GM.GetCurrentLevelName());
            Assert.True(SM.IsSceneLoaded("Diary_Sisters"));
            Assert.False(GM.LockGameplay);
        }
        [Fact]
        public void LoadingStepsPreloadWithProgressPlayTheLogoSlideshowCloseThePreloadAndOpenTheMenu()
        {
            GameHost.Boot();
            // The logo file goes under Application.dataPath/assets/branding so that
            // LoadingActionShowLogo can find it by file_name. The finally block deletes it even
            // when an assertion fails.
            string file = System.IO.Path.Combine(Application.dataPath, "assets", "branding", "scenes-test.png");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            System.IO.File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            try
            {
                UnityEngine.UI.RawImage image = null;
                GameHost.AddScene("Splash", () => new[] { new GameObject("splash") });
                GameHost.AddScene("logoScene", () =>
                {
                    var go = new GameObject("logo");
                    go.AddComponent<LogoViewer>().LogoImage = image = go.AddComponent<UnityEngine.UI.RawImage>();
                    return new[] { go };
                });
                GameHost.AddScene("MainMenu", () => new[] { new GameObject("menu") });
                var order = new List<string>();
                SM.OnSceneLoad += r => order.Add(r.name);
                SM.OnSceneUnload += r => order.Add("-" + r.name);
                var doc = new XmlDocument();
                doc.LoadXml("<loading><LoadingPreloadScene panel_name='Splash' wait_load='1' progress='1'/><LoadingActionShowLogo file_name='scenes-test.png'/>" +
                    "<LoadingClosePanel panel_name='Splash'/><LoadingStartPanel panel_name='MainMenu'/></loading>");
                LoadingManager manager = LoadingManager.Instance;
                // Each child element name is resolved as a type in the PRIRATIX namespace of the
                // assembly defining LoadingAction. The type is created through its parameterless
                // constructor, given its node to Parse and queued with AddLoader in document
                // order. An unknown element name makes GetType return null, and CreateInstance
                // then throws ArgumentNullException.
                foreach (XmlNode node in doc.FirstChild.ChildNodes)
                {
                    var step = (LoadingAction)System.Activator.CreateInstance(typeof(LoadingAction).Assembly.GetType("PRIRATIX." + node.Name));
                    step.Parse(node);
                    manager.AddLoader(step);
                }
                // NextStepReady starts the queue. At 0.5 s the preload reports progress 1 and the
                // logo has a texture, partway through its fade. By 1.5 s the logo is fully opaque.
                manager.NextStepReady();
                StandIn.Run(0.5f);
                Assert.Equal(1f, manager.progress);
                Assert.InRange(image.color.a, 0.3f, 0.8f);
                Assert.NotNull(image.texture);
                StandIn.Run(1f);
                Assert.Equal(1f, image.color.a);
                Assert.Equal(new[] { "Splash", "logoScene" }, order);
                // A press, one frame, then a release dismisses the logo. Within 1.2 s, Splash is
                // unloaded before MainMenu loads.
                StandIn.MouseDown(); StandIn.Frame(); StandIn.MouseUp();
                StandIn.Run(1.2f);
                Assert.Equal(new[] { "Splash", "logoScene", "-Splash", "MainMenu" }, order);
            }
            finally { System.IO.File.Delete(file); }
        }
    }
}
