/*
 * Drives the start, settings, language and about screens through TestApp's text commands ("click",
 * "set") and checks which screens are hidden, the analytics lines in the output and the values
 * stored in Settings. Some tests change static state (Debug.isDebugBuild, the Settings toggles,
 * the language index, the volume) and set it back at the end, so later tests start from the
 * defaults. The story list loads over several frames, so tests wait with TestApp.Until or step
 * EngineLoop one frame at a time.
 */
using System.Linq;
using Polyglot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelviDor.UI;
using Xunit;

namespace WelviDor.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Counts the entries under the Stories list object; once the sample list has fully loaded
        /// it holds 14.
        /// </summary>
        private static int StoryItems()
        {
            return TestApp.Find("Stories").transform.children.Count;
        }

        [Fact]
        public void J1_StartUpShowsTheStartScreenThenLoadsTheList()
        {
            using (TestApp app = new TestApp())
            {
                var screens = app.scene.screens;
                Assert.False(screens.startScreen.isHidden);
                Assert.True(screens.storyScreen.isHidden && screens.settingsScreen.isHidden && screens.languageScreen.isHidden && screens.aboutScreen.isHidden);
                Assert.Equal(Application.version, TestApp.Find<TextMeshProUGUI>("Version").text);
                Assert.Contains("[analytics] CustomEvent App Start {start_time=", app.Output);
                Assert.Contains("[analytics] ContentView Start Screen", app.Output);
                Assert.Equal(Debug.isDebugBuild, app.scene.debugPanel.activeSelf);
                // The list fills after start-up, so the test waits until all 14 sample entries are
                // present rather than asserting the count at once.
                TestApp.Until(() => StoryItems() == 14);
            }
        }

        [Fact]
        public void DebugPanelIsHiddenInAReleaseBuild()
        {
            // Debug.isDebugBuild is global and settable here, so the finally block puts it back
            // even when the assertion fails.
            Debug.isDebugBuild = false;
            try
            {
                using (TestApp app = new TestApp())
                    Assert.False(app.scene.debugPanel.activeSelf);
            }
            finally
            {
                Debug.isDebugBuild = true;
            }
        }

        [Fact]
        public void J2_SampleStoriesAreAddedOnePerFrameUnderTheLoadingText()
        {
            using (TestApp app = new TestApp())
            {
                TextMeshProUGUI info = TestApp.Find<TextMeshProUGUI>("InfoText");
                TestApp.Until(() => info.text == "Loading story list...");
                // Once the first entry appears, one more is added per EngineLoop.Step, so a single
                // step later the count is exactly 2.
                TestApp.Until(() => StoryItems() == 1);
                EngineLoop.Step();
                Assert.Equal(2, StoryItems());
                TestApp.Until(() => StoryItems() == 14);
                TestApp.Until(() => TestApp.Find<InfoPanel>("InfoPanel").isHidden);
                // Entries are named after their stories and appear in the same order as
                // Samples.GetDataList.
                Assert.Equal(Samples.GetDataList().Select(d => d.name), TestApp.Find("Stories").transform.children.Select(c => c.name));
            }
        }

        [Fact]
        public void J12_SettingsTogglesStoreTheirValuesAndBackReturns()
        {
            using (TestApp app = new TestApp())
            {
                app.Run("click Settings");
                Assert.False(app.scene.screens.settingsScreen.isHidden);
                Assert.True(app.scene.screens.startScreen.isHidden);
                Assert.Contains("[analytics] ContentView Settings Screen", app.Output);
                // Each click flips one toggle, so from the default of all on, these four clicks
                // turn all four off.
                app.Run("click CameraZoom", "click CameraPan", "click CameraOrbitHorizontal", "click CameraOrbitVertical");
                Assert.False(Settings.CameraZoom || Settings.CameraPan || Settings.CameraOrbitHorizontal || Settings.CameraOrbitVertical);
                app.Run("click CameraZoom");
                Assert.True(Settings.CameraZoom);
                app.Run("click Back");
                Assert.True(app.scene.screens.settingsScreen.isHidden);
                Assert.False(app.scene.screens.startScreen.isHidden);
                // These clicks go to toggles on the now hidden settings screen, so CameraPan stays
                // false; the last line turns the defaults back on for the other tests.
                app.Run("click CameraPan", "click CameraOrbitHorizontal", "click CameraOrbitVertical");
                Assert.False(Settings.CameraPan);
                Settings.CameraPan = Settings.CameraOrbitHorizontal = Settings.CameraOrbitVertical = true;
            }
        }

        [Fact]
        public void J13_AppLanguageDropdownSwitchesTheLocalizedTexts()
        {
            using (TestApp app = new TestApp())
            {
                TestApp.Until(() => StoryItems() == 14);
                app.Run("click Settings");
                TMP_Dropdown dropdown = TestApp.Find<TMP_Dropdown>("AppLanguage");
                // The dropdown options are exactly the localized language names that Settings
                // provides.
                Assert.Equal(Settings.LocalizedLanguageNames, dropdown.options);
                // Choosing index 1 changes the app's texts, which the loading message checked
                // below then shows.
                app.Run("set AppLanguage 1", "click Back");
                Assert.Equal(1, Settings.GetLanguageNamesIndex());
                app.Run("click Tiger & Whale");
                Assert.Equal("Đang tải Tiger & Whale...", TestApp.Find<TextMeshProUGUI>("InfoText").text);
                // Puts index 0 back so later tests see the default texts.
                Settings.SetLanguageNamesIndex(0);
            }
        }

        [Fact]
        public void J14_VolumeSliderShowsAndSetsTheVolume()
        {
            using (TestApp app = new TestApp())
            {
                // Opening the volume control shows the current Settings.Volume on the slider, and
                // moving the slider writes the value back; 1 is restored at the end.
                Settings.Volume = 0.3f;
                app.Run("click Volume");
                Assert.Equal(0.3f, TestApp.Find<Slider>("VolumeSlider").value);
                app.Run("set VolumeSlider 0.6");
                Assert.Equal(0.6f, Settings.Volume);
                Settings.Volume = 1f;
            }
        }

        [Fact]
        public void J16_AboutOpensOverTheStartScreenAndCloses()
        {
            using (TestApp app = new TestApp())
            {
                app.Run("click About");
                Assert.False(app.scene.screens.aboutScreen.isHidden);
                Assert.True(app.scene.screens.startScreen.isHidden);
                Assert.Contains("[analytics] ContentView About Screen", app.Output);
                app.Run("click Back");
                Assert.True(app.scene.screens.aboutScreen.isHidden);
                Assert.False(app.scene.screens.startScreen.isHidden);
            }
        }

        [Fact]
        public void HiddenScreensTakeNoClicksAndMayLeaveThePreviousShown()
        {
            using (TestApp app = new TestApp())
            {
                // With hidePrevious false, opening About leaves the start screen showing
                // underneath it.
                app.scene.screens.aboutScreen.hidePrevious = false;
                app.Run("click About");
                Assert.False(app.scene.screens.startScreen.isHidden);
                app.Run("click Back");
                Assert.True(app.scene.screens.aboutScreen.isHidden);
                // A hidden screen's CanvasGroup is made non-interactable, so a second Back click
                // is refused with a "cannot click" message and leaves the start screen shown.
                Assert.False(app.scene.screens.aboutScreen.canvasGroup.interactable);
                Assert.Contains("cannot click: Back", app.Run("click Back"));
                Assert.False(app.scene.screens.startScreen.isHidden);
            }
        }
    }
}
