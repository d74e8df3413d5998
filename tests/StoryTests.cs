/*
 * Opens stories in a TestApp and checks how they are built, moved through, shown and released. The
 * stories are either samples or stories that a ServerFixture publishes before the app is created
 * with false. The helpers read the running story through SceneObjects, count text in the output
 * and ask whether a panel is shown. Transitions take real time, so tests use "wait" commands long
 * enough for them to finish before asserting. One test changes the global culture and restores it
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using WelviDor.ControlSystem;
using WelviDor.Data.Properties;
using WelviDor.Player;
using WelviDor.TransitionSystem;
using WelviDor.UI;
using Xunit;

namespace WelviDor.Tests
{
    public class StoryTests
    {
        private static SceneControl Scene(int index)
        {
            // Returns the scene at that index of the story that SceneObjects.Story finds, which is
            // the one currently open.
            return SceneObjects.Story().GetScene(index);
        }

        private static int CountOf(string output, string text)
        {
            // Split yields one more piece than there are matches, so subtracting one counts them;
            // for example "a,b,c" split on "," gives 3 pieces and 2 matches.
            return output.Split(text).Length - 1;
        }

        private static bool Shown(string panel)
        {
            // A panel counts as shown when its isHidden flag is false.
            return !TestApp.Find<Panel>(panel).isHidden;
        }

        private static StoryProperties Story(string name, params SceneProperties[] scenes)
        {
            // Each call makes a fresh id, so every published story is distinct, and each has two
            // languages, English and Vietnamese, in that order.
            StoryProperties story = new StoryProperties { id = Guid.NewGuid(), name = name, languages = new List<string> { "English", "Vietnamese" } };
            story.scenes.AddRange(scenes);
            return story;
        }

        [Fact]
        public void J5_AStoryIsBuiltAudiosFirstThenOpensOnItsFirstScene()
        {
            using (TestApp app = new TestApp())
            {
                // Waits until the list holds all 14 samples and the info panel is hidden before
                // clicking a story.
                TestApp.Until(() => TestApp.Find("Stories").transform.children.Count == 14 && TestApp.Find<InfoPanel>("InfoPanel").isHidden);
                app.Run("click Dog Dove Dragon");
                TestApp.Until(() => SceneObjects.Story() && SceneObjects.Story().count == 3);
                SceneControl first = Scene(0);
                List<int> built = new List<int>();
                // Once the three scenes exist, each frame adds one part to the first scene, so the
                // counts go 1, 2, 3 and stay at 3 when nothing is left to build.
                for (int i = 0; i < 4; i++)
                {
                    EngineLoop.Step();
                    built.Add(first.controlCount + first.audioCount);
                }
                Assert.Equal(new[] { 1, 2, 3, 3 }, built);
                // The first ObjectControl is an AudioControl, which shows that the audio was built
                // before the other controls.
                Assert.IsType<AudioControl>(first.GetControls<ObjectControl>()[0]);

                TestApp.Until(() => Shown("HUD"));
                Assert.True(app.scene.screens.startScreen.isHidden);
                // The HUD lists one item per scene and one entry per story language, in story
                // order.
                Assert.Equal(3, TestApp.Find("Items").transform.children.Count);
                Assert.Equal(new[] { "English", "Vietnamese" }, TestApp.Find("Languages").transform.children.Select(c => c.name));
                Assert.Equal(0, SceneObjects.Story().currentIndex);
                Assert.True(Shown("Menu") && Shown("Scenes"));
                Assert.Contains("[analytics] LevelStart", app.Output);
                Assert.Contains("type=story", app.Output);
                Assert.Contains("scene_name=Dog scene", app.Output);
            }
        }

        [Fact]
        public void J6_NextAndPreviousMoveBetweenScenesAndTheHudFollows()
        {
            using (TestApp app = new TestApp())
            {
                StoryControl story = app.Open("Dog Dove Dragon");
                GameObject previous = TestApp.Find("Previous"), next = TestApp.Find("Next");
                Assert.False(previous.activeSelf);
                app.Run("click Next");
                Assert.Equal(1, story.currentIndex);
                Assert.True(previous.activeSelf && next.activeSelf);
                Assert.Contains("[analytics] LevelEnd", app.Output);
                Assert.Contains("scene_name=Dove scene", app.Output);
                app.Run("click Next");
                Assert.False(next.activeSelf);
                // With the current index at 2, the item list is shifted to -2 * 50 - 20 = -120: 40
                // plus 10 per index step, plus a further 20.
                Assert.Equal(-2 * (40f + 10f) - 20f, TestApp.Find<RectTransform>("Items").anchoredPosition.x);
                app.Run("click Previous");
                Assert.Equal(1, story.currentIndex);
            }
        }

        [Fact]
        public void J7_FadeAndPushTransitionsRunToTheirEnd()
        {
            using (TestApp app = new TestApp())
            {
                StoryControl story = app.Open("No Audio");
                Assert.Equal(0, story.currentIndex);
                // Half a second into the move to the second scene, sceneB lies strictly inside the
                // canvas width and the index has not changed yet.
                app.Run("click Next", "wait 0.5");
                Vector2 halfway = app.scene.sceneB.rectTransform.anchoredPosition;
                Assert.InRange(halfway.x, 1f, app.scene.canvas.sizeDelta.x - 1f);
                Assert.Equal(0, story.currentIndex);
                // After a further 0.6 s the transition has ended: the index is 1, sceneA sits at
                // the right-to-left end position, and sceneB is back at the origin, hidden and
                // named SceneUI again.
                app.Run("wait 0.6");
                Assert.Equal(1, story.currentIndex);
                Vector2 size = app.scene.canvas.sizeDelta;
                Assert.Equal(TransitionDirection.RightToLeft.ToEndPosition(size), app.scene.sceneA.rectTransform.anchoredPosition);
                Assert.Equal(Vector2.zero, app.scene.sceneB.rectTransform.anchoredPosition);
                Assert.True(app.scene.sceneB.isHidden && app.scene.sceneB.name == "SceneUI");
            }
        }

        [Fact]
        public void ASecondRequestDuringATransitionReplacesTheFirst()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                server.Publish(Story("Three", new SceneProperties { name = "One" },
                    new SceneProperties { name = "Two", transition = new FadeTransition { duration = 0.5f } },
                    new SceneProperties { name = "Three", transition = new FadeTransition { duration = 0.5f } }));
                using (TestApp app = new TestApp(false))
                {
                    StoryControl story = app.Open("Three");
                    // The first wait lets the 0.5 s fade to Two finish; Next then starts a fade
                    // toward Three, and Previous replaces it before it ends, so the story moves
                    // from Two back to One.
                    app.Run("click Next", "wait 1", "click Next", "click Previous", "wait 1");
                    Assert.Equal("One", story.currentScene.properties.name);
                }
            }
        }

        [Fact]
        public void SlideTransitionSkipsNonPublicScenes()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                SceneProperties hidden = new SceneProperties { name = "Hidden", notPublic = true };
                SceneProperties last = new SceneProperties { name = "Last", transition = new SlideTransition { duration = 1f, direction = TransitionDirection.TopToBottom } };
                // The middle scene is marked notPublic, so Next goes straight from First to Last
                // with a one-second top-to-bottom slide.
                server.Publish(Story("Slides", new SceneProperties { name = "First" }, hidden, last));
                using (TestApp app = new TestApp(false))
                {
                    StoryControl story = app.Open("Slides");
                    app.Run("click Next", "wait 0.5");
                    // Half way through the slide, sceneB is partway down the canvas while sceneA
                    // has not moved.
                    Assert.InRange(app.scene.sceneB.rectTransform.anchoredPosition.y, 1f, app.scene.canvas.sizeDelta.y - 1f);
                    Assert.Equal(Vector2.zero, app.scene.sceneA.rectTransform.anchoredPosition);
                    app.Run("wait 0.6");
                    Assert.Equal("Last", story.currentScene.properties.name);
                    Assert.False(TestApp.Find("Next").activeSelf);
                    // Previous skips the hidden scene in the same way and lands back on First.
                    app.Run("click Previous");
                    Assert.Equal("First", story.currentScene.properties.name);
                }
            }
        }

        [Fact]
        public void AStoryWithoutScenesShowsOnlyTheMenu()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                // A story with no scenes shows the menu but no scene list, and Next then leaves
                // currentScene null without failing.
                server.Publish(Story("Empty"));
                using (TestApp app = new TestApp(false))
                {
                    StoryControl story = app.Open("Empty");
                    Assert.True(Shown("Menu"));
                    Assert.False(Shown("Scenes"));
                    app.Run("click Next");
                    Assert.Null(story.currentScene);
                }
            }
        }

        [Fact]
        public void J8_BackStopsAndReleasesTheStory()
        {
            using (ServerFixture server = new ServerFixture())
            using (TestApp app = new TestApp(false))
            {
                StoryControl story = app.Open("Gestures");
                // Opening Gestures loads asset bundles, and Back must unload all of them.
                Assert.NotEmpty(AssetBundle.loadedBundles);
                app.Run("click Back");
                Assert.Contains("[analytics] LevelEnd 37f19951-97ef-4b08-acf4-bcde53689532 {type=story", app.Output);
                // Unity's bool conversion of a destroyed object is false, so this checks that Back
                // destroyed the StoryControl.
                Assert.False(story);
                Assert.Empty(AssetBundle.loadedBundles);
                // Back also clears the camera of the first lean select and returns to the start
                // screen.
                Assert.Null(app.scene.storyPlayer.leanSelects[0].Camera);
                Assert.False(app.scene.screens.startScreen.isHidden);
                Assert.True(app.scene.screens.storyScreen.isHidden);
            }
        }

        [Fact]
        public void StoppingAStoryWhileItsAssetsLoadOrItsScenesBuildLeavesNoErrors()
        {
            // Runs twice: once stopping right after the click while assets still load, and once
            // after the three scenes exist but are still being built.
            foreach (bool building in new[] { false, true })
            {
                using (TestApp app = new TestApp())
                {
                    TestApp.Until(() => TestApp.Find("Stories").transform.children.Count == 14 && TestApp.Find<InfoPanel>("InfoPanel").isHidden);
                    app.Run("click Dog Dove Dragon");
                    if (building)
                        TestApp.Until(() => SceneObjects.Story() && SceneObjects.Story().count == 3);
                    app.scene.storyPlayer.StopStory();
                    // The extra second lets any pending loading or building run after StopStory,
                    // and none of it may throw a NullReferenceException.
                    app.Run("wait 1");
                    Assert.DoesNotContain("NullReferenceException", app.Output);
                    Assert.True(app.scene.screens.storyScreen.isHidden);
                }
            }
        }

        [Fact]
        public void J9_SelectingAControlShowsTheDeselectButton()
        {
            using (TestApp app = new TestApp())
            {
                StoryControl story = app.Open("Gestures");
                GameObject deselect = TestApp.Find("Deselect");
                Assert.False(deselect.activeSelf);
                app.Run("tap Bear 1");
                Assert.Same(TestApp.Control<ModelControl>("Bear 1"), story.currentScene.selectedControl);
                Assert.True(deselect.activeSelf);
                app.Run("click Deselect");
                Assert.False(deselect.activeSelf);
                // Unity's bool conversion is false for a missing object, so after Deselect no live
                // control is selected.
                Assert.False(story.currentScene.selectedControl);
            }
        }

        [Fact]
        public void J10_ResetCameraRestoresTheViewSavedAtBuild()
        {
            using (TestApp app = new TestApp())
            {
                WelviDor.Object.CameraObject camera = app.Open("Gestures").currentScene.cameraControl.camera;
                Vector3 position = camera.position;
                float zoom = camera.zoom;
                // The camera is moved and zoomed by hand; ResetCamera must bring back the values
                // recorded when the scene was built.
                camera.position = new Vector3(3f, 2f, 0f);
                camera.zoom = 9f;
                app.Run("click ResetCamera");
                Assert.Equal(position, camera.position);
                Assert.Equal(zoom, camera.zoom);
            }
        }

        [Fact]
        public void J11_FocusPansTheCameraToTheControlsAndResetBringsItBack()
        {
            using (TestApp app = new TestApp())
            {
                WelviDor.Object.CameraObject camera = app.Open("No Audio").currentScene.cameraControl.camera;
                Vector3 position = camera.position;
                app.Run("click Focus");
                // Bear at the origin and Bear 2 at x 4 turned 135 degrees: their boxes span x -0.5 to 4 + 0.5 * sqrt(2).
                Assert.Equal((4.7071f - 0.5f) / 2f, camera.position.x, 3);
                Assert.Equal(0f, camera.position.y, 3);
                app.Run("click ResetCamera");
                // ResetCamera also undoes a focus, returning the camera to where it was before.
                Assert.Equal(position, camera.position);
            }
        }

        [Fact]
        public void J15_StoryLanguageSwitchesTextsAndFallsBackToTheDefault()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                SceneProperties scene = new SceneProperties { name = "Words" };
                // Hello has text for both languages and Bye only for English, so Bye tests the
                // fallback to the default language.
                scene.controls.Add(new TextProperties { name = "Hello", useContentDictionary = true, contentDictionary = new StringDictionary { { "English", "Hello" }, { "Vietnamese", "Xin chào" } } });
                scene.controls.Add(new TextProperties { name = "Bye", useContentDictionary = true, contentDictionary = new StringDictionary { { "English", "Bye" } } });
                scene.controls.Add(new ImageProperties { name = "Flag", useDictionary = true });
                server.Publish(Story("Words", scene));
                CultureInfo culture = CultureInfo.CurrentCulture;
                // The current culture is set to vi-VN so the story opens in Vietnamese, and the
                // finally block puts the machine's culture back.
                CultureInfo.CurrentCulture = new CultureInfo("vi-VN");
                try
                {
                    using (TestApp app = new TestApp(false))
                    {
                        // The story opens in the machine's language.
                        StoryControl story = app.Open("Words");
                        Assert.Equal("Vietnamese", story.language);
                        Assert.Equal("Xin chào", TestApp.Control<WelviDor.Object.TextObject>("Hello").content);
                        app.Run("click Language");
                        Assert.Contains("[analytics] ContentView Languages Screen", app.Output);
                        app.Run("click English");
                        // Choosing a language closes the language screen and updates the texts
                        // straight away.
                        Assert.True(app.scene.screens.languageScreen.isHidden);
                        Assert.Equal("Hello", TestApp.Control<WelviDor.Object.TextObject>("Hello").content);
                        app.Run("click Language", "click Vietnamese");
                        Assert.Equal("Xin chào", TestApp.Control<WelviDor.Object.TextObject>("Hello").content);
                        // Bye has no Vietnamese entry, so it shows its English text.
                        Assert.Equal("Bye", TestApp.Control<WelviDor.Object.TextObject>("Bye").content);
                        // An image added for the default language stays behind the current one's.
                        Texture2D flag = new Texture2D(4, 4);
                        TestApp.Control<ImageControl>("Flag").AddImage("Vietnamese", flag);
                        TestApp.Control<ImageControl>("Flag").AddImage("English", new Texture2D(8, 8));
                        // The sprite is 4 by 4, the size of the Vietnamese texture, even though
                        // the 8 by 8 English one was added later.
                        Assert.Equal(new Vector2(4, 4), TestApp.Control<WelviDor.Object.ImageObject>("Flag").image.sprite.rect.size);
                    }
                }
                finally
                {
                    CultureInfo.CurrentCulture = culture;
                }
            }
        }
    }
}
