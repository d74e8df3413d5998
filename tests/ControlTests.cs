/*
 * Opens sample stories, or small stories a test builds and publishes into a copied data folder,
 * and checks the live objects ControlFactory makes from their properties: sprites, audio clips,
 * bundled models, screen and world text, input fields, particles, cameras, scene backgrounds and
 * languages. Tests that need served assets or published stories create a ServerFixture before the
 * TestApp, so the app reads the fixture's mapping and cache. Published stories go in before the
 * app starts, so they appear in its list.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelviDor.ControlSystem;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using WelviDor.Object;
using WelviDor.Player;
using Xunit;

namespace WelviDor.Tests
{
    /// <summary>
    /// Each control type as ControlFactory builds it from a story's properties.
    /// </summary>
    public class ControlTests
    {
        [Fact]
        public void J19_J23_J24_ServedAssetsBecomeSpriteClipAndBundleModel()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp(false))
            {
                SceneControl scene = app.Open("Gestures").currentScene;
                // The served Tiger image becomes a sprite of 8 by 8 pixels.
                Assert.Equal(new Vector2(8f, 8f), TestApp.Control<ImageObject>("Tiger").image.sprite.rect.size);
                AudioControl audio = scene.GetControls<AudioControl>().Single();
                // The served clip is half a second long, and this audio control has no Icon child.
                Assert.Equal(0.5f, audio.audio.clip.length);
                Assert.DoesNotContain(audio.transform.children, c => c.name == "Icon");
                // The Bear model is built from its served bundle: it has a "bear Mesh" child and
                // an Animation with a run state.
                GameObject bear = SceneObjects.Control("Bear 1");
                Assert.Contains(bear.transform.children, c => c.name == "bear Mesh");
                Assert.NotNull(bear.GetComponent<Animation>().GetState("run"));
            }
        }

        [Fact]
        public void J24_WithoutItsBundleAModelFallsBackToTheModelPrefab()
        {
            // No server fixture here, so no bundle is served and the model has the prefab's child
            // named Mesh.
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                Assert.Contains(SceneObjects.Control("Bear 1").transform.children, c => c.name == "Mesh");
            }
        }

        [Fact]
        public void J20_J29_ScreenTextTakesItsPropertiesOnTheScreenCanvas()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Dog Dove Dragon");
                TextMeshProUGUI text = TestApp.Control<TextObject>("Dog text").text;
                Assert.Equal("Dog", text.text);
                Assert.Equal(Color.white, text.color);
                Assert.Equal(TextAlignmentOptions.Center, text.alignment);
                TextControl control = TestApp.Control<TextControl>("Dog text");
                // Screen text is not world space: it sits under Canvas2D at z 0 with an x scale of
                // about 0.023.
                Assert.False(control.isWorldSpace);
                Assert.Equal("Canvas2D", control.transform.parent.name);
                Assert.Equal(0f, control.transform.localPosition.z);
                Assert.Equal(0.023f, control.transform.localScale.x, 4);
                // The show output rounds values, so the 0.023 scale prints as 0.02; the pattern
                // escapes brackets and dots and accepts any id between the brackets.
                Assert.Matches(@"text Dog text \[.*\] position \(0, -0\.04, 0\) rotation \(0, 0, 0\) scale \(0\.02, 0\.02, 0\.02\) visible text ""Dog""", app.Run("show"));
            }
        }

        [Fact]
        public void J29_WorldSpaceChildrenGoOnTheWorldCanvas()
        {
            using (TestApp app = new TestApp())
            {
                SceneControl scene = app.Open("Flip cards").currentScene;
                FlipCardControl card = scene.GetControls<FlipCardControl>()[0];
                // The first world-space 2D control under the first flip card is placed under
                // Canvas3D instead.
                WorldSpace2DControl child = card.GetComponentsInChildren<WorldSpace2DControl>().First();
                Assert.True(child.isWorldSpace);
                Assert.Equal("Canvas3D", child.transform.parent.name);
            }
        }

        [Fact]
        public void J22_TextInputTakesPlaceholderBackgroundAndSize()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                // A one-control story is built in memory and published into the copied data so the
                // app lists and serves it.
                SceneProperties scene = new SceneProperties { name = "Form" };
                scene.controls.Add(new TextInputProperties { name = "Answer", placeholder = "Type here", fontSize = 20f, backgroundColor = Color.black, interactable = false });
                StoryProperties story = new StoryProperties { id = System.Guid.NewGuid(), name = "Form" };
                story.scenes.Add(scene);
                server.Publish(story);
                using (TestApp app = new TestApp(false))
                {
                    app.Open("Form");
                    TextInputObject input = TestApp.Control<TextInputObject>("Answer");
                    Assert.Equal("Type here", input.placeholderText.text);
                    Assert.Equal(Color.black, input.background.color);
                    Assert.Equal(20f, input.inputField.pointSize);
                    // interactable false in the properties leaves the input field
                    // non-interactable.
                    Assert.False(input.inputField.interactable);
                }
            }
        }

        [Fact]
        public void J25_ParticlePlaysWhileItsSceneRuns()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                StoryProperties story = new StoryProperties { id = System.Guid.NewGuid(), name = "Sparks" };
                story.scenes.Add(new SceneProperties { name = "Only", controls = { new ParticleProperties { name = "Spark" } } });
                server.Publish(story);
                using (TestApp app = new TestApp(false))
                {
                    ParticleSystem particle = app.Open("Sparks").currentScene.GetControls<ParticleControl>().Single().GetComponent<ParticleSystem>();
                    // The particle system plays while its scene is shown; going back stops it.
                    Assert.True(particle.isPlaying);
                    app.Run("click Back");
                    Assert.False(particle.isPlaying);
                }
            }
        }

        [Fact]
        public void J28_CameraTakesZoomAndStaysLockedWhenNotControllable()
        {
            using (TestApp app = new TestApp())
            {
                // Zoom 5 is also the camera's orthographic size, and with controlable false all
                // three gestures are disabled.
                CameraObject camera = app.Open("No Audio").currentScene.cameraControl.camera;
                Assert.Equal(5f, camera.zoom);
                Assert.Equal(5f, camera.camera.orthographicSize);
                Assert.False(camera.controlable);
                Assert.False(camera.panGesture.enabled || camera.orbitGesture.enabled || camera.zoomGesture.enabled);
            }
        }

        [Fact]
        public void J30_SceneBackgroundIsTheServedImageOrTheDefaultColour()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                // The first scene uses the Tiger asset as an image background; the story lists
                // that asset, so it is loaded with the story.
                SceneProperties wallpaper = new SceneProperties { name = "Wallpaper", backgroundType = BackgroundType.Image };
                wallpaper.background.assetObject = new AssetObject { assetId = new System.Guid("09d4d866-5792-c26d-4f10-3808f1c33a7a") };
                SceneProperties gradient = new SceneProperties { name = "Gradient" };
                gradient.background.color = Color.black;
                StoryProperties story = new StoryProperties { id = System.Guid.NewGuid(), name = "Walls" };
                // The same Tiger image the backend tests download, added so the first scene's
                // background can use it.
                story.assets.Add(Samples.Assets.Image.Tiger);
                story.scenes.Add(wallpaper);
                story.scenes.Add(gradient);
                server.Publish(story);
                using (TestApp app = new TestApp(false))
                {
                    StoryControl opened = app.Open("Walls");
                    Assert.Equal(new Vector2(8f, 8f), opened.currentScene.backgroundControl.GetComponent<ImageObject>().image.sprite.rect.size);
                    // After Next, the current scene's background has no sprite and its first
                    // gradient vertex is Settings.DefaultColor, even though black was set on that
                    // scene.
                    app.Run("click Next");
                    ImageObject plain = opened.currentScene.backgroundControl.GetComponent<ImageObject>();
                    Assert.Null(plain.image.sprite);
                    Assert.Equal(Settings.DefaultColor, plain.gradient.Vertex1);
                }
            }
        }

        [Fact]
        public void J31_AStoryAlwaysHasItsDefaultLanguage()
        {
            using (ServerFixture server = new ServerFixture(copyData: true))
            {
                // Japanese is set only as the default language, with no languages list, yet the
                // Languages menu must still contain it.
                StoryProperties story = new StoryProperties { id = System.Guid.NewGuid(), name = "Mute", defaultLanguage = "Japanese" };
                story.scenes.Add(new SceneProperties { name = "Only" });
                server.Publish(story);
                using (TestApp app = new TestApp(false))
                {
                    app.Open("Mute");
                    Assert.Contains("Japanese", TestApp.Find("Languages").transform.children.Select(c => c.name));
                    Assert.Equal("Mute", SceneObjects.Story().name);
                }
            }
        }
    }
}
