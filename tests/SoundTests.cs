/*
 * Checks the game's music, ambient sound, wind, bonus-menu, camera-effect and mute behaviour end
 * to end on a simulated game host. Small builders make clips, playlists and deliberately inactive
 * GameObjects. Each test starts with GameHost.Boot(), loads a scene or level with those objects,
 * and advances simulated time with StandIn.Run or StandIn.Frame. It then asserts on what
 * SoundManager reports as playing, on volumes, saved profile values, loaded scenes or component
 * state. The order of steps inside a test is the scenario itself, so moving a load, click or time
 * step changes what is being checked.
 */
using System.Collections.Generic;
using System.Linq;
using Adv;
using PRIRATIX;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static Game.Tests.ProfileTests;

namespace Game.Tests
{
    /// <summary>
    /// Each test boots its own host first, so tests do not rely on state left by an earlier one;
    /// shared singletons such as SoundManager.Instance and the Resources playlist container are
    /// reached only after that boot.
    /// </summary>
    public class SoundTests
    {
        /// <summary>
        /// The clip runs at 1000 samples per second on one channel, so seconds * 1000 samples gives
        /// exactly that length; Clip("Theme", 2) is 2000 samples, or 2 s. The int cast drops any
        /// fraction of a sample, and the tests' timing assertions depend on these lengths.
        /// </summary>
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

        /// <summary>
        /// Songs are added in the order given, and the first test relies on that order because the
        /// first song is the one that must start.
        /// </summary>
        static MusicPlayList Playlist(string name, params AudioClip[] songs)
        {
            var list = ScriptableObject.CreateInstance<MusicPlayList>();
            list.name = name;
            foreach (AudioClip song in songs) list.Songs.Add(new MusicPlayList.BackgroundMusic { Sound = song });
            return list;
        }

        /// Puts a chapter's playlist in the game's container (Resources "Sound/Music Play Lists Container").
        static void Chapter(string chapter, MusicPlayList list) =>
            Resources.Load<MusicPlayListsContainer>("Sound/Music Play Lists Container").Chapters
                .Add(new MusicPlayListsContainer.ChapterPlaylist { Chapter = chapter, Playlist = list });

        /// <summary>
        /// Entries whose audio_source is null or stopped are skipped, so the result lists only
        /// clips actually sounding, in list order; an empty array means silence.
        /// </summary>
        static string[] Playing(List<SoundInfo> infos) =>
            infos.Where(s => s.audio_source != null && s.audio_source.isPlaying).Select(s => s.audio_source.clip.name).ToArray();

        /// Wakes the objects of a scene being built (they are made inactive so their fields are set before Awake).
        static GameObject[] Awake(params GameObject[] all) { foreach (var go in all) go.SetActive(true); return all; }

        /// <summary>
        /// Returns the music clip names currently sounding, which lets a test assert both which
        /// track plays and that only one does.
        /// </summary>
        static string[] Music() => Playing(SoundManager.Instance.musics);

        /// <summary>
        /// The object is switched off before the component is added, so music is set before Awake
        /// runs; the 60 s clip cannot end during any test.
        /// </summary>
        static MusicComponent MenuMusic(string clip)
        {
            var go = new GameObject("music"); go.SetActive(false);
            var m = go.AddComponent<MusicComponent>(); m.music = Clip(clip, 60);
            return m;
        }

        [Fact]
        public void ChapterMusicReplacesTheMenuMusicStartsWithTheFirstSongAndMovesOnWhenATrackEnds()
        {
            // Traced with these lengths: Theme (2 s) starts on entering the level. After 2.1 s it
            // has ended and Second (3 s) plays. After 3 more seconds Second has ended too, and the
            // list wraps back to Theme.
            GameHost.Boot();
            // The playlist is registered before any scene loads, so it is already present when
            // "Ch1_Hall" is entered; the assertions expect that level to use chapter "Ch1".
            Chapter("Ch1", Playlist("Ch1 Music", Clip("Theme", 2), Clip("Second", 3)));
            GameHost.LoadScene("MainMenu", () => Awake(MenuMusic("Menu").gameObject));
            // A single entry shows the menu music playing on its own, and the later assertions
            // show the chapter track replacing it rather than layering over it.
            Assert.Equal(new[] { "Menu" }, Music());

            Level.Load("Ch1_Hall");
            Assert.Equal(new[] { "Theme" }, Music());
            StandIn.Run(2.1f);
            Assert.Equal(new[] { "Second" }, Music());
            StandIn.Run(3f);
            Assert.Equal(new[] { "Theme" }, Music());
        }

        [Fact]
        public void AnotherChapterKeepsASharedTrackPlayingAndLevelsWithoutAChapterPlaylistLeaveTheMusic()
        {
            // Scenario: Ch1 plays only Shared, and Ch2 lists Other before Shared. Entering Ch2
            // must keep the very same AudioSource, so the shared track goes on instead of
            // restarting at Ch2's first song. Levels without a chapter playlist ("Intro",
            // "Ch9_Attic") leave it alone. Ch3, which lacks Shared, switches to Other.
            GameHost.Boot();
            AudioClip shared = Clip("Shared", 5), other = Clip("Other", 5);
            Chapter("Ch1", Playlist("Ch1 Music", shared));
            Chapter("Ch2", Playlist("Ch2 Music", other, shared));
            Chapter("Ch3", Playlist("Ch3 Music", other));
            // The discard only reads SoundManager.Instance, so any setup that property does
            // happens before the first level load.
            _ = SoundManager.Instance;
            Level.Load("Ch1_Hall");
            AudioSource first = SoundManager.Instance.musics.Single().audio_source;

            Level.Load("Ch2_Yard");
            // Assert.Same compares references, so a newly created source playing the same clip
            // would fail here.
            Assert.Same(first, SoundManager.Instance.musics.Single().audio_source);
            Level.Load("Intro");
            Level.Load("Ch9_Attic");
            Assert.Equal(new[] { "Shared" }, Music());
            Level.Load("Ch3_Cellar");
            Assert.Equal(new[] { "Other" }, Music());
        }

        [Fact]
        public void LosingFocusPausesTheChapterTrackWhichResumesWhereItWasAndThenMovesOn()
        {
            // Timeline: Theme (3 s) plays for 1 s and focus is lost. Five seconds then pass, which
            // is more than enough for it to have ended had it kept playing. After focus returns it
            // must be at about 1 s, and 2.1 s later (past 3 s) Second must have taken over.
            GameHost.Boot();
            Chapter("Ch1", Playlist("Ch1 Music", Clip("Theme", 3), Clip("Second", 3)));
            _ = SoundManager.Instance;
            Level.Load("Ch1_Hall");
            StandIn.Run(1f);
            AudioSource theme = SoundManager.Instance.musics.Single().audio_source;

            // SendMessage invokes OnApplicationFocus on the components of gzApplication's object,
            // the same way the engine reports a real focus change.
            gzApplication.Instance.SendMessage("OnApplicationFocus", false);
            StandIn.Run(5f);
            Assert.False(theme.isPlaying);
            gzApplication.Instance.SendMessage("OnApplicationFocus", true);
            StandIn.Frame();
            Assert.Equal(new[] { "Theme" }, Music());
            Assert.InRange(theme.time, 0.9f, 1.2f);
            StandIn.Run(2.1f);
            Assert.Equal(new[] { "Second" }, Music());

            // Second has about 3 s left, so if the 2 s pause counted as playback it would still be
            // running; the check is that pausing does not end or skip the track.
            SoundManager.Instance.PauseAll(true);   // a pause longer than the one-second sweep keeps the track
            StandIn.Run(2f);
            SoundManager.Instance.PauseAll(false);
            Assert.Equal(new[] { "Second" }, Music());
        }

        /// <summary>
        /// Reads a value the profile keeps for one location, here the level name the value was
        /// saved under.
        /// </summary>
        static T Local<T>(string name, string location) => Profile.LoadLocalVar<T>(name, location);

        /// <summary>
        /// Like MenuMusic, the object stays inactive so looped and RememberPosition are set before
        /// the component wakes.
        /// </summary>
        static SoundComponent Loop(string name, float seconds)
        {
            var go = new GameObject(name); go.SetActive(false);
            var sound = go.AddComponent<SoundComponent>();
            sound.sound = Clip(name, seconds); sound.looped = true; sound.RememberPosition = true;
            return sound;
        }

        [Fact]
        public void ARoomLoopRemembersWhereItWasWhenThePlayerLeavesAndGoesOnFromThereOnReturn()
        {
            // The clock loop is 10 s long and plays for 3 s. The saved position is read only after
            // another level has loaded, so leaving the hall is what stores it.
            GameHost.Boot();
            SoundComponent clock = null;
            Level.Load("Ch1_Hall", clock = Loop("Clock", 10));
            StandIn.Run(3f);
            PRIRATIX.SceneManager.Instance.UnloadAllGameLevels();
            Level.Load("Ch1_Yard");
            // The stored value is the fraction of the clip played, 3 s / 10 s = 0.3, checked to
            // two decimal places.
            Assert.Equal(0.3f, Local<float>("BGRSoundPos_Clock", "Ch1_Hall"), 2);
            PRIRATIX.SceneManager.Instance.UnloadAllGameLevels();
            // A brand-new SoundComponent stands in for the returning room; restoring 0.3 of a 10 s
            // clip puts it at about 3 s, hence the 2.9 to 3.2 range.
            Level.Load("Ch1_Hall", clock = Loop("Clock", 10));
            Assert.InRange(clock.GetComponent<AudioSource>().time, 2.9f, 3.2f);
        }

        [Fact]
        public void MusicAndSoundOptionsApplyToSourcesAlreadyPlaying()
        {
            // Music volume and sound volume take different routes. Music sources ignore the
            // listener volume and scale their own volume, so component 0.8 × option 0.5 gives 0.4.
            // Sound volume goes to AudioListener.volume, which leaves each source's own 0.5
            // untouched.
            GameHost.Boot();
            MusicComponent music = MenuMusic("Tune"); music.volume = 0.8f;
            SoundComponent sound = Loop("Rain", 60); sound.volume = 0.5f;
            GameHost.LoadScene("Room", () => Awake(music.gameObject, sound.gameObject));
            AudioSource m = music.GetComponent<AudioSource>(), s = sound.GetComponent<AudioSource>();
            Assert.True(m.isPlaying && s.isPlaying);
            Assert.True(m.ignoreListenerVolume);
            Assert.Equal(0.8f, m.volume, 3);

            SoundManager.Instance.SetMusicVolume(0.5f);
            Assert.Equal(0.4f, m.volume, 3);
            SoundManager.Instance.SetMusicOn(false);
            // Turning music off zeroes the volume, and turning it on again must restore 0.4 from
            // the remembered option rather than the component's 0.8.
            Assert.Equal(0f, m.volume);
            SoundManager.Instance.SetMusicOn(true);
            Assert.Equal(0.4f, m.volume, 3);

            SoundManager.Instance.SetSoundVolume(0.3f);
            Assert.Equal(0.3f, AudioListener.volume, 3);
            Assert.Equal(0.5f, s.volume, 3);
            SoundManager.Instance.SetSoundOn(false);
            // Switching sound off silences through the listener only: both sources keep playing,
            // and the music, which ignores the listener, is left unaffected.
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(s.isPlaying && m.isPlaying);
        }

        [Fact]
        public void AmbientSoundsOfALevelPlayAtTheirIntervals()
        {
            // Drip uses a custom interval with min and max both 2, so it repeats every 2 s. Bird
            // uses the Common frequency, and the assertions bound its first play to between 7.8 s
            // and 12.2 s.
            GameHost.Boot();
            var ambience = ScriptableObject.CreateInstance<BackgroundPlayList>();
            ambience.Sounds.Add(new BackgroundPlayList.BackgroundSound { Sound = Clip("Bird", 60), Frequency = BackgroundPlayList.PlayFrequency.Common });
            ambience.Sounds.Add(new BackgroundPlayList.BackgroundSound { Sound = Clip("Drip", 60), Frequency = BackgroundPlayList.PlayFrequency.Custom, CustomMin = 2, CustomMax = 2 });
            var player = new GameObject("ambience"); player.SetActive(false);
            player.AddComponent<BackgroundSoundsPlayer>().AddPlayListOn(ambience);
            Level.Load("Ch1_Hall", player);

            // Every clip is 60 s long, so each play is still sounding when counted; three Drips by
            // 7.8 s means three separate plays at 2 s spacing.
            StandIn.Run(7.8f);
            string[] played = Playing(SoundManager.Instance.sounds);
            Assert.Equal(3, played.Count(n => n == "Drip"));
            Assert.DoesNotContain("Bird", played);
            StandIn.Run(4.4f);
            Assert.Single(Playing(SoundManager.Instance.sounds), "Bird");
        }

        [Fact]
        public void WindOfALevelEasesTowardsEachNewVelocityAndSpeedsUpTheSwayingAnimations()
        {
            // The handler keeps the latest target velocity from the static OnWindChange event, so
            // first holds the target chosen when the level loaded.
            GameHost.Boot();
            float target = 0f;
            WindManager.OnWindChange += (changed, vel) => target = vel;
            var wind = new GameObject("Wind"); wind.SetActive(false);
            wind.AddComponent<WindManager>();
            var leaves = new GameObject("Leaves"); leaves.SetActive(false);
            Animator sway = leaves.AddComponent<Animator>();
            var velocity = new GameObject("WindVelocity"); velocity.SetActive(false);
            // The receiver sits on the same object as the Animator, so the values it receives show
            // up in that animator's WindSpeed parameter and speed.
            velocity.AddComponent<WindVelocity>().Objects.Add(leaves.AddComponent<WindVelocityReciever>());
            Level.Load("Ch1_Garden", wind, leaves, velocity);

            float change = WindManager.Instance.GetChangeTime(), first = target;
            Assert.InRange(change, 5f, 20f);
            // Halfway through the change time, WindSpeed must be 45% to 60% of the first target,
            // which is an ease starting from zero. Animator speed follows 1 + |WindSpeed| × 0.02;
            // for example, a WindSpeed of 10 gives speed 1.2.
            StandIn.Run(change / 2);
            Assert.InRange(sway.GetFloat("WindSpeed") / first, 0.45f, 0.6f);
            Assert.Equal(1 + System.Math.Abs(sway.GetFloat("WindSpeed")) * 0.02f, sway.speed, 3);
            // Just past one full change time a new target has been picked. WindSpeed must still
            // sit near the first target, within a quarter of the gap to the new one plus 1, so the
            // ease continues from where it was without jumping.
            StandIn.Run(change / 2 + 0.1f);
            Assert.NotEqual(first, target); // the next wind eases on from the first, with no jump
            Assert.True(System.Math.Abs(sway.GetFloat("WindSpeed") - first) < System.Math.Abs(target - first) / 4 + 1f);

            // The next level's wind is the one in use once the first level has gone.
            PRIRATIX.SceneManager.Instance.UnloadAllGameLevels();
            var next = new GameObject("Wind"); next.SetActive(false);
            WindManager nextWind = next.AddComponent<WindManager>();
            // After the first level is unloaded, the WindManager of the newly loaded level must be
            // the one Instance returns.
            Level.Load("Ch1_Lake", next);
            Assert.Same(nextWind, WindManager.Instance);
        }

        [Fact]
        public void AnActionPlaysItsSoundOnlyWhenItRuns()
        {
            GameHost.Boot();
            // Open is built with unlock as its second argument. The first click on the door must
            // leave the creak silent; only after the lock spot has been clicked does Open run and
            // report executed.
            advAction unlock = Level.Action("Unlock"), open = Level.Action("Open", unlock);
            advActionMB lockSpot = Level.Spot(unlock, -4f), door = Level.Spot(open, 4f);
            // With playOnAwake off, the creak can only sound if something plays it explicitly, so
            // isPlaying shows whether Open's sound step ran.
            AudioSource creak = door.gameObject.AddComponent<AudioSource>();
            creak.playOnAwake = false; creak.clip = Clip("Creak", 1);
            Level.Load("Hall", lockSpot, door);

            Level.Click(door);
            Assert.False(creak.isPlaying);
            Level.Click(lockSpot);
            Level.Click(door);
            Assert.True(open.GetExecuted());
            Assert.True(creak.isPlaying);
        }

        /// <summary>
        /// playWhenStart is off so no track plays when the panel opens. The play button sits at x
        /// -2 and the stop button at x 2 on row y, so the two tracks, at y 2 and -2, never share a
        /// click position. Every created object goes into all, so the caller can wake them
        /// together.
        /// </summary>
        static ZENNOTO.BonusMaterials_Track Track(string clip, float y, List<GameObject> all)
        {
            var go = new GameObject("Track" + clip); go.SetActive(false);
            var music = go.AddComponent<MusicComponent>();
            music.music = Clip(clip, 60); music.playWhenStart = false;
            var track = go.AddComponent<ZENNOTO.BonusMaterials_Track>();
            track.PlayButton = Widget("Play" + clip, -2, y);
            track.PlayButton.AddComponent<ZENNOTO.BonusMaterials_TrackPlay>().Track = track;
            track.StopButton = Widget("Stop" + clip, 2, y);
            track.StopButton.AddComponent<ZENNOTO.BonusMaterials_TrackStop>().Track = track;
            all.AddRange(new[] { go, track.PlayButton, track.StopButton });
            return track;
        }

        [Fact]
        public void BonusTrackButtonsPlayOneTrackAtATimeAndStopIt()
        {
            GameHost.Boot();
            ZENNOTO.BonusMaterials_Track a = null, b = null;
            Panel("BonusMaterials_Soundtrack", () =>
            {
                var all = new List<GameObject> { UICam() };
                a = Track("A", 2, all); b = Track("B", -2, all);
                return Awake(all.ToArray());
            });
            // Initial state: nothing plays, and each track shows its play button with its stop
            // button hidden.
            Assert.Empty(Music());
            Assert.True(a.PlayButton.activeSelf);
            Assert.False(a.StopButton.activeSelf);

            Click(a.PlayButton.transform);
            Assert.Equal(new[] { "A" }, Music());
            Assert.True(a.StopButton.activeSelf);
            // Starting B must stop A and put A's buttons back into their idle state; only one
            // track sounds at a time.
            Click(b.PlayButton.transform);
            Assert.Equal(new[] { "B" }, Music());
            Assert.False(a.StopButton.activeSelf);
            Assert.True(a.PlayButton.activeSelf);
            Click(b.StopButton.transform);
            Assert.Empty(Music());
            Assert.True(b.PlayButton.activeSelf);
        }

        [Fact]
        public void DeletedScenesOpenOnlyOnceTheMainGameIsFinished()
        {
            // Completion is read from the catalogued FinishMainGame action. Before it is executed
            // the button opens the not-available scene, and afterwards it opens Deleted_Scenes.
            // Two frames are given after each click so the scene load can complete before it is
            // checked.
            GameHost.Boot();
            advAction finish = Level.Action("FinishMainGame"); finish.SceneName = "Mothers_Table";
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { finish });
            GameHost.AddScene("BonusConten_NotAvaible", () => new[] { new GameObject("locked") });
            GameHost.AddScene("Deleted_Scenes", () => new[] { new GameObject("deleted") });
            GameObject button = null;
            Panel("Bonus_Materials", () => new[] { UICam(), button = Widget("DeletedScenes", 0) });
            button.AddComponent<ZENNOTO.boDeletedScenes>();

            Click(button.transform); StandIn.Frame(2);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("BonusConten_NotAvaible"));
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Deleted_Scenes"));
            finish.SetExecuted(true);
            Click(button.transform); StandIn.Frame(2);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Deleted_Scenes"));
        }

        [Fact]
        public void ReplayingAParallelAtStageTwoPreExecutesItsActionsOnlyForTheReplay()
        {
            // The mode action is already executed as real progress, and Stage1Done is listed for
            // pre-execution when stage two is selected. Only Gate_AHO2 is registered as a scene,
            // and the level check expects it after the 3 s transition.
            GameHost.Boot();
            advAction mode = Level.Action("HOModeSelect"), stage1 = Level.Action("Stage1Done");
            mode.SceneName = "Gate_Start"; stage1.SceneName = "Gate_AHO";
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { mode, stage1 });
            mode.SetExecuted(true);
            GameHost.AddScene("Gate_AHO2", () => new[] { new GameObject("aho2") });
            ZENNOTO.Bonus_HOStart start = null;
            Panel("Bonus_Materials", () =>
            {
                var toggle = Widget("Stage2", 3).AddComponent<UIToggle>(); toggle.value = true;
                start = Widget("Gate", 0).AddComponent<ZENNOTO.Bonus_HOStart>();
                start.HOSceneName = "Gate_HO"; start.HOSceneNameStage2 = "Gate_HO2";
                start.AHOSceneName = "Gate_AHO"; start.AHOSceneNameStage2 = "Gate_AHO2";
                start.Stage2Toggle = toggle; start.PreExecuteActionsStage2.Add(stage1);
                return new[] { UICam(), toggle.gameObject, start.gameObject };
            });
            Click(start); StandIn.Run(3f);
            Assert.Equal("Gate_AHO2", GameManager.Instance.GetCurrentLevelName());
            Assert.True(GameManager.Instance.IsSingleLevelMode);
            Assert.True(stage1.GetExecuted());

            // Leaving single-level mode must undo the pre-executed Stage1Done while keeping the
            // mode action, which was executed before the replay began.
            GameManager.Instance.IsSingleLevelMode = false;
            Assert.False(stage1.GetExecuted());
            Assert.True(mode.GetExecuted());
        }

        [Fact]
        public void ACutsceneButtonPlaysItsCutsceneOnceAndReturnsToTheCutscenesPage()
        {
            // played counts how many times the cutscene scene is built. A second click two frames
            // after the first must not build it again, so played stays at 1.
            GameHost.Boot();
            int played = 0;
            GameHost.AddScene("Main_Intro", () =>
            {
                played++;
                var cut = new GameObject("cut"); cut.SetActive(false);
                var c = cut.AddComponent<advCutscene>(); c.FixedDuration = true; c.Duration = 2f;
                return Awake(cut);
            });
            GameHost.AddScene("Bonus_Materials", () => new[] { new GameObject("bonus") });
            ZENNOTO.CutsceneButton button = null;
            Panel("BonusMaterials_Cutscenes", () =>
            {
                button = Widget("Intro", 0).AddComponent<ZENNOTO.CutsceneButton>();
                button.SceneName = "Main_Intro";
                return new[] { UICam(), button.gameObject };
            });
            Click(button); StandIn.Frame(2); Click(button);
            StandIn.Run(1f);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Main_Intro"));
            // The cutscene has a fixed 2 s duration, so by 4 s it has finished and unloaded, and
            // both the bonus menu and the cutscenes page must be loaded again.
            StandIn.Run(3f);
            Assert.Equal(1, played);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Main_Intro"));
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("Bonus_Materials"));
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("BonusMaterials_Cutscenes"));
        }

        [Fact]
        public void CutscenePagesShowBothTapeStripsUpToThePageBeforeTheLastButOneThenOneThenNone()
        {
            GameHost.Boot();
            ZENNOTO.BonusMaterial_Cutscenes tapes = null;
            GameObject next = null;
            Panel("BonusMaterials_Cutscenes", () =>
            {
                var book = new GameObject("book"); book.SetActive(false);
                var pages = book.AddComponent<PageChange>();
                // The book has five pages. Each click on next advances one page, and the tape
                // strips are checked after the second, third and fourth clicks.
                pages.NumPages = 5; pages.SaveCurrentPage = false;
                next = Widget("next", 0);
                next.AddComponent<PageChange_ButtonNext>().PageChanger = pages;
                tapes = book.AddComponent<ZENNOTO.BonusMaterial_Cutscenes>();
                tapes.pageChanger = pages;
                tapes.Scotch_left = new GameObject("left"); tapes.Scotch_right = new GameObject("right");
                tapes.Scotch_leftOne = new GameObject("leftOne");
                return Awake(UICam(), book, next, tapes.Scotch_left, tapes.Scotch_right, tapes.Scotch_leftOne);
            });
            // Encodes the strips as left, right and leftOne, with 1 for active; "110" means both
            // full strips and "001" means only the single strip.
            string Shown() => string.Concat(new[] { tapes.Scotch_left, tapes.Scotch_right, tapes.Scotch_leftOne }.Select(g => g.activeSelf ? "1" : "0"));
            Click(next.transform); Click(next.transform);
            Assert.Equal("110", Shown());
            Click(next.transform);
            Assert.Equal("001", Shown());
            Click(next.transform);
            Assert.Equal("000", Shown());
        }

        [Fact]
        public void BlurGrowsToItsSizeInRealTimeEvenWhilePausedAndShrinksAwayWhenTurnedOff()
        {
            // timeScale is set to 0 before the camera wakes, so the blur starts while the game is
            // paused. It must still grow in real time: between 0.5 and 1.5 after 0.2 s, and
            // exactly 2 after 0.6 s.
            GameHost.Boot();
            BlurEffect blur = null;
            BlurOptimized filter = null;
            GameHost.LoadScene("Pause", () =>
            {
                var cam = new GameObject("Blur Camera"); cam.SetActive(false);
                (filter = cam.AddComponent<BlurOptimized>()).enabled = false;
                blur = cam.AddComponent<BlurEffect>();
                // Setting the value inside the scene builder means it is already 0 when the
                // camera's components wake on the next line.
                Time.timeScale = 0f;
                cam.SetActive(true);
                return new[] { cam };
            });
            Assert.True(filter.enabled);
            StandIn.Run(0.2f);
            Assert.InRange(filter.blurSize, 0.5f, 1.5f);
            StandIn.Run(0.4f);
            Assert.Equal(2f, filter.blurSize);

            Time.timeScale = 1f;
            // Turning the blur off shrinks it over time rather than at once. After 0.3 s the
            // filter is still enabled, and after 0.6 s the size is 0 and the filter is disabled.
            blur.EnableBlur(false);
            StandIn.Run(0.3f);
            Assert.True(filter.enabled);
            StandIn.Run(0.3f);
            Assert.Equal(0f, filter.blurSize);
            Assert.False(filter.enabled);
        }

        [Fact]
        public void TheBlurCameraOfTheQualityLevelWithAFadeOutlivesItsSceneAndFadesAwayWhenItUnloads()
        {
            GameHost.Boot();
            // Quality level 1 matches the second prefab in BlurCameraPrefabs, so the High camera
            // with its fade child is the one expected.
            QualitySettings.SetQualityLevel(1);
            // The template cameras sit under an inactive parent. FindObjectsOfType returns only
            // active objects, so the search below finds the spawned copy and not the template.
            var prefabs = new GameObject("prefabs"); prefabs.SetActive(false);
            var low = new GameObject("Low"); low.transform.SetParent(prefabs.transform);
            low.AddComponent<Camera>();
            var high = new GameObject("High"); high.transform.SetParent(prefabs.transform);
            high.AddComponent<Camera>();
            var fade = new GameObject("Fade"); fade.transform.SetParent(high.transform);
            fade.AddComponent<FadeSimple>().rootObject = high;
            Panel("Pause", () =>
            {
                var go = new GameObject("BlurQuality"); go.SetActive(false);
                var select = go.AddComponent<BlurQualitySelect>();
                select.BlurCameraPrefabs.Add(low.transform); select.BlurCameraPrefabs.Add(high.transform);
                select.CameraDepht = 5;
                return Awake(go);
            });
            Camera blur = Object.FindObjectsOfType<Camera>().Single(c => c.name.StartsWith("High"));
            // CameraDepht 5 must carry over to the spawned camera's depth.
            Assert.Equal(5f, blur.depth);

            // Two frames after the Pause scene unloads, the camera must still exist and the game
            // must still be paused. After one more second the fade has destroyed the camera and
            // the pause has ended.
            PRIRATIX.SceneManager.Instance.UnloadScene("Pause");
            StandIn.Frame(2);
            Assert.False(PRIRATIX.SceneManager.IsSceneLoaded("Pause"));
            Assert.True(blur != null);
            Assert.True(gzApplication.IsPaused);
            StandIn.Run(1f);
            Assert.True(blur == null);
            Assert.False(gzApplication.IsPaused);
        }

        [Fact]
        public void TheTvCloseUpMutesTheLivingRoomSoundsUntilItCloses()
        {
            // Four separate audio objects stand for the living-room sounds. Entering the TV
            // close-up must mute all of them, and unloading the close-up must unmute them.
            GameHost.Boot();
            var tv = new GameObject("TV"); tv.SetActive(false);
            var mute = tv.AddComponent<MuteSoundTV>();
            var sounds = Enumerable.Range(1, 4).Select(i => new GameObject("Sound" + i).AddComponent<AudioSource>()).ToArray();
            mute.Sound1 = sounds[0].gameObject; mute.Sound2 = sounds[1].gameObject;
            mute.Sound3 = sounds[2].gameObject; mute.Sound4 = sounds[3].gameObject;
            Level.Load("Sisters_Livingroom", tv);
            Level.Load("Sisters_Tv_Zoom");
            Assert.All(sounds, s => Assert.True(s.mute));
            PRIRATIX.SceneManager.Instance.UnloadScene("Sisters_Tv_Zoom");
            StandIn.Frame(2);
            Assert.All(sounds, s => Assert.False(s.mute));
        }

        [Fact]
        public void BonusChapterIsLockedUntilTheMainGameEndsThenResumesInAdmissionsAndShowsTheEndOnceDone()
        {
            // The start button's behaviour depends on two catalogued actions and the saved level
            // name. Before the main game ends it opens the not-available scene. With a saved level
            // from the main game it starts at Admissions_Entrance, with a saved Admissions level
            // it resumes there, and once the bonus chapter is done it shows GameComplete.
            GameHost.Boot();
            advAction main = Level.Action("FinishMainGame"), bonus = Level.Action("FinishBonusChapter");
            main.SceneName = "Mothers_Table"; bonus.SceneName = "Admissions_Left_Corridor";
            Level.Catalogue(advActionsManager.GetInstance(), "SerializedActions", new[] { main, bonus });
            foreach (string scene in new[] { "BonusConten_NotAvaible", "GameComplete", "Admissions_Entrance", "Admissions_Hall" })
                GameHost.AddScene(scene, () => new[] { new GameObject(scene) });
            GameObject start = null;
            // Rebuilds the bonus menu and assigns its new start widget to start; the boStartBonus
            // component is added after each rebuild.
            System.Action bonusMenu = () => Panel("Bonus_Materials", () => new[] { UICam(), start = Widget("StartBonus", 0) });
            bonusMenu();
            start.AddComponent<ZENNOTO.boStartBonus>();
            Click(start.transform); StandIn.Frame(2);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("BonusConten_NotAvaible"));

            main.SetExecuted(true);
            SetGlobal("_CurrentLevelName_Saved", "Mothers_Table");
            // 3 s are allowed for the level transition before the current level name is checked.
            Click(start.transform); StandIn.Run(3f);
            Assert.Equal("Admissions_Entrance", GameManager.Instance.GetCurrentLevelName());
            SetGlobal("_CurrentLevelName_Saved", "Admissions_Hall");
            bonusMenu(); start.AddComponent<ZENNOTO.boStartBonus>();
            Click(start.transform); StandIn.Run(3f);
            Assert.Equal("Admissions_Hall", GameManager.Instance.GetCurrentLevelName());

            bonus.SetExecuted(true);
            bonusMenu(); start.AddComponent<ZENNOTO.boStartBonus>();
            Click(start.transform); StandIn.Frame(2);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("GameComplete"));
        }

        [Fact]
        public void BlackScreenDarkensTheCameraToItsBrightness()
        {
            // The brightness filter starts disabled, and the effect must enable it. Right after
            // load its brightness lies between 0.71 and 1, and it settles at exactly 0.7 within
            // 0.4 s, with the static ChangeBrightness matching.
            GameHost.Boot();
            CameraFilterPack_Colors_Brightness filter = null;
            GameHost.LoadScene("Dark", () =>
            {
                var cam = new GameObject("Camera"); cam.SetActive(false);
                (filter = cam.AddComponent<CameraFilterPack_Colors_Brightness>()).enabled = false;
                cam.AddComponent<BlackScreenEffect>();
                cam.SetActive(true);
                return new[] { cam };
            });
            Assert.True(filter.enabled);
            Assert.InRange(filter._Brightness, 0.71f, 1f);
            StandIn.Run(0.4f);
            Assert.Equal(0.7f, filter._Brightness);
            Assert.Equal(0.7f, CameraFilterPack_Colors_Brightness.ChangeBrightness);
        }
    }
}
