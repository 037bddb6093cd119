/*
 * Tests for the options panel. Each test boots the game and builds the panel's widgets in a
 * function passed to Panel. It clicks them through the UI camera and checks the effect on the
 * sound manager, the camera filter, the cursor, the screen or the localization. It then calls
 * Restart and rebuilds the same panel to check that the setting survived. The build functions
 * write the widgets they create into local variables, so after a rebuild those variables point at
 * the new widgets and not at the destroyed ones.
 */
using System;
using System.Collections.Generic;
using PRIRATIX;
using UnityEngine;
using Xunit;
using static Game.Tests.ProfileTests;

namespace Game.Tests
{
    public class OptionsTests
    {
        /// <summary>
        /// Creates a collidable widget at height 0 and adds the checkbox component; no UIToggle is
        /// added here, so On relies on one being present on the same object once that component is
        /// in place.
        /// </summary>
        static T Checkbox<T>(string name, float x) where T : ButtonBase => Widget(name, x).AddComponent<T>();

        static bool On(Component c) => c.GetComponent<UIToggle>().value;

        /// <summary>
        /// Adds a UISlider and binds its onChange by method name to OnSliderValueChange on a new T,
        /// so T must declare a method of that name for a slider move to reach the setting.
        /// </summary>
        static UISlider Slider<T>(string name, float y) where T : MonoBehaviour
        {
            var slider = Widget(name, 0, y).AddComponent<UISlider>();
            slider.onChange.Add(new EventDelegate(slider.gameObject.AddComponent<T>(), "OnSliderValueChange"));
            return slider;
        }

        [Fact]
        public void MusicAndSoundCheckboxesAndVolumeSlidersAreKeptAfterARestart()
        {
            GameHost.Boot();
            CheckboxMusic music = null; CheckboxSound sound = null;
            UISlider musicVolume = null, soundVolume = null;
            Func<IEnumerable<GameObject>> build = () =>
            {
                // Widgets sit several units apart so their unit box colliders do not overlap, and
                // a click 0.25 units off a slider centre still lands on that slider's collider.
                music = Checkbox<CheckboxMusic>("Music", -3);
                sound = Checkbox<CheckboxSound>("Sound", 3);
                musicVolume = Slider<MusicVolumeSelector>("MusicVolume", 2);
                soundVolume = Slider<SoundVolumeSelector>("SoundVolume", -2);
                return new[] { UICam(), music.gameObject, sound.gameObject, musicVolume.gameObject, soundVolume.gameObject };
            };
            Panel("Options", build);
            Assert.True(On(music));

            Click(music);
            Click(sound);
            // A slider takes its value from where the click falls across its collider: 0.25 units
            // left of centre gives 0.25 and 0.25 right gives 0.75, as the assertions here and
            // after the restart show.
            Click(musicVolume, -0.25f);
            Click(soundVolume, 0.25f);
            Assert.False(SoundManager.Instance.IsMusicOn());
            // Turning sound off is checked through AudioListener.volume, which drops to 0.
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0.25f, SoundManager.Instance.GetMusicVolume(), 3);

            Restart();
            // These values are read before the panel is reopened, so they come from what was
            // saved, not from the widgets.
            Assert.False(SoundManager.Instance.IsSoundOn());
            Assert.Equal(0.75f, SoundManager.Instance.GetSoundVolume(), 3);
            Panel("Options", build);
            Assert.False(On(music));
            Assert.False(On(sound));
            Assert.Equal(0.25f, musicVolume.value, 3);
            Assert.Equal(0.75f, soundVolume.value, 3);
        }

        [Fact]
        public void BrightnessSliderSnapsNearTheMiddleIsAppliedToTheCameraAndKeptAfterARestart()
        {
            GameHost.Boot();
            UISlider slider = null;
            CameraFilterPack_Colors_Adjust_ColorRGB filter = null;
            Func<IEnumerable<GameObject>> build = () =>
            {
                GameObject camera = UICam();
                camera.AddComponent<BrightnessEffect>();
                // The filter is looked up after BrightnessEffect is added; the assertions on
                // filter.Brightness need that component to have put one on the camera.
                filter = camera.GetComponent<CameraFilterPack_Colors_Adjust_ColorRGB>();
                slider = Slider<BrightnessSelector>("Brightness", 0);
                return new[] { camera, slider.gameObject };
            };
            Panel("Options", build);
            Assert.Equal(0.5f, slider.value);

            // Clicking 0.03 right of centre moves the slider to about 0.53, close enough to the
            // middle that the stored brightness snaps to exactly 0; 0.2 right gives a slider value
            // of 0.7, stored as 0.1.
            Click(slider, 0.03f);
            // Brightness is read from the common store (second argument true), not from the
            // selected profile.
            Assert.Equal(0f, Global<float>("_Brightness__Options_", true));
            Click(slider, 0.2f);
            Assert.Equal(0.1f, Global<float>("_Brightness__Options_", true), 3);
            Assert.Equal(0.1f, filter.Brightness, 3);

            Restart();
            Panel("Options", build);
            // After the restart the slider shows 0.7 again and the filter carries 0.1 without any
            // click.
            Assert.Equal(0.7f, slider.value, 3);
            Assert.Equal(0.1f, filter.Brightness, 3);
        }

        [Fact]
        public void CursorModeAndFullscreenCheckboxesAreKeptInTheProfile()
        {
            GameHost.Boot();
            CheckboxCursorMode cursor = null;
            CheckboxFullscreen fullscreen = null;
            Func<IEnumerable<GameObject>> build = () =>
            {
                cursor = Checkbox<CheckboxCursorMode>("Cursor", -2);
                fullscreen = Checkbox<CheckboxFullscreen>("Fullscreen", 2);
                return new[] { UICam(), cursor.gameObject, fullscreen.gameObject };
            };
            Panel("Options", build);
            // Both checkboxes start ticked; unticking the cursor one switches to the visible
            // hardware cursor, and unticking fullscreen leaves fullscreen mode.
            Assert.True(On(cursor));
            Assert.True(On(fullscreen));

            Click(cursor);
            Click(fullscreen);
            Assert.True(PlayerCursor.HardwareCursor);
            Assert.True(UnityEngine.Cursor.visible);
            Assert.False(Screen.fullScreen);

            Restart();
            // Fullscreen is checked on Screen and on Gfx right after the restart, before the panel
            // exists.
            Assert.False(Screen.fullScreen);
            Assert.False(Gfx.Instance.IsFullScreen);
            Panel("Options", build);
            Assert.False(On(cursor));
        }

        [Fact]
        public void OptionsOpenedInGameShowTheGameButtonsAndHoldTheMenuButtonDisabledUntilClosed()
        {
            GameHost.Boot();
            // The menu button is found through its MenuBtn tag; it stays disabled while the
            // Options scene is loaded and is enabled again two frames after that scene is
            // unloaded.
            var menu = Widget("Menu", 0).AddComponent<UIButton>();
            menu.gameObject.tag = "MenuBtn";
            menu.gameObject.AddComponent<ButtonBase>();
            ZENNOTO.boOptions options = null;
            Panel("Options", () =>
            {
                // Both button objects are assigned inside the build function, before the panel's
                // start frames run; opened this way, achievements is shown and credits is hidden.
                options = new GameObject("Options").AddComponent<ZENNOTO.boOptions>();
                options.buttonAchievements = new GameObject("Achievements");
                options.buttonCredits = new GameObject("Credits");
                return new[] { options.gameObject, options.buttonAchievements, options.buttonCredits };
            });
            Assert.True(options.buttonAchievements.activeSelf);
            Assert.False(options.buttonCredits.activeSelf);
            Assert.False(menu.isEnabled);

            PRIRATIX.SceneManager.Instance.UnloadScene("Options");
            StandIn.Frame(2);
            Assert.True(menu.isEnabled);
        }

        [Fact]
        public void ChosenLanguageIsSavedAndRestoredAtTheNextStart()
        {
            GameHost.Boot();
            ButtonLanguage en = null, ru = null;
            Func<IEnumerable<GameObject>> build = () =>
            {
                var toggles = new List<GameObject>();
                // Each toggle is placed by the count so far, EN at x 0 and RU at x 2; the camera
                // is added after the loop so it does not shift those positions.
                foreach (string code in new[] { "EN", "RU" })
                {
                    var t = Widget(code, toggles.Count * 2, 0).AddComponent<UIToggle>();
                    // Group 1 makes the two toggles exclusive, so choosing RU clears EN.
                    t.group = 1;
                    var b = t.gameObject.AddComponent<ButtonLanguage>();
                    b.Language = code;
                    // onChange is bound by name to ButtonLanguage.Click, so selecting a toggle
                    // applies the language code it carries.
                    t.onChange.Add(new EventDelegate(b, "Click"));
                    if (code == "EN") en = b; else ru = b;
                    toggles.Add(t.gameObject);
                }
                toggles.Add(UICam());
                return toggles;
            };
            Panel("Options", build);
            Assert.Equal("EN", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.True(On(en));

            Click(ru);
            Assert.Equal("RU", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.False(On(en));

            Restart();
            // The language is restored at startup, before the panel is rebuilt.
            Assert.Equal("RU", I2.Loc.LocalizationManager.CurrentLanguage);
            Panel("Options", build);
            Assert.True(On(ru));
        }
    }
}
