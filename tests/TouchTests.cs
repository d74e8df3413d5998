/*
 * Tests triggers, gestures, flip cards, matching boards and karaoke lines, mostly on stories built
 * inside the test. CachedStory writes such a story, its one-entry list and a silent WAV for each
 * asset into a temporary persistentDataPath laid out as the backend's cache. It then starts
 * TestApp, clicks the story and waits until its first scene runs. Dispose closes the app, restores
 * the path and deletes the folder, so each test is self-contained. Other tests open samples by
 * name. Gesture commands such as tap, drag and pinch go through TestApp.Run, and the checks read
 * transforms and control state afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.ControlSystem;
using WelviDor.Data.Backend;
using WelviDor.Data.Properties;
using WelviDor.Object;
using WelviDor.Player;
using WelviDor.UI;
using Xunit;

namespace WelviDor.Tests
{
    /// <summary>
    /// A story made by a test, opened through the app's own chain: its list entry, its JSON and
    /// its asset files sit in the backend's cache, as after an earlier download, and the story is
    /// clicked in the list.
    /// </summary>
    public sealed class CachedStory : IDisposable
    {
        /// <summary>
        /// A new folder under the system temp path for each instance, so one story's files never
        /// mix with another's.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "welvidor-tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved at construction so that Dispose can put the global path back.
        /// </summary>
        private readonly string previous = Application.persistentDataPath;

        public readonly TestApp app;

        public CachedStory(StoryProperties story, float clipSeconds = 1f)
        {
            // Set before the app is created, so that its backend finds the files written below.
            Application.persistentDataPath = folder;
            Directory.CreateDirectory(Path.Combine(folder, "stories"));
            Directory.CreateDirectory(Path.Combine(folder, "assets"));
            // The list holds only this story, so the app's story list should end with exactly one
            // entry.
            StoriesReturnData list = new StoriesReturnData { total = 1, list = new List<StoryData> { new StoryData { id = story.id, name = story.name } } };
            // The list file is named "stories" inside the stories folder, and each story's JSON
            // file is named by the story's id.
            File.WriteAllText(Path.Combine(folder, "stories", "stories"), Json.Serialize(list));
            File.WriteAllText(Path.Combine(folder, "stories", story.id.ToString()), Json.Serialize(story));
            foreach (var asset in story.assets)
                File.WriteAllBytes(Path.Combine(folder, "assets", asset.id.ToString()), Wav(clipSeconds));
            app = new TestApp(false);
            // Waits for the single entry and for the info panel to hide before clicking the story
            // by name.
            TestApp.Until(() => TestApp.Find("Stories").transform.children.Count == 1 && TestApp.Find<InfoPanel>("InfoPanel").isHidden);
            app.Run($"click {story.name}");
            // Unity's bool conversion makes this wait until a current scene exists and is running.
            TestApp.Until(() => SceneObjects.CurrentScene() && SceneObjects.CurrentScene().isRunning);
        }

        /// <summary>A silent 8 kHz mono 8-bit WAV of that length.</summary>
        private static byte[] Wav(float seconds)
        {
            // At 8000 one-byte samples a second, 1 s gives 8000 data bytes and 3 s gives 24000.
            int samples = (int)(8000 * seconds);
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter w = new BinaryWriter(stream))
            {
                // A standard 44-byte header: the RIFF size is 36 plus the data length, counting
                // everything after the size field.
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
                // The fmt fields in order: chunk size 16, format 1 (PCM), 1 channel, sample rate
                // 8000, byte rate 8000 (8000 times 1 channel times 1 byte), block align 1 and 8
                // bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
                // 8-bit PCM samples are unsigned, so 128 is the midpoint and every sample is
                // silent.
                w.Write("data".ToCharArray()); w.Write(samples); w.Write(Enumerable.Repeat((byte)128, samples).ToArray());
                return stream.ToArray();
            }
        }

        public static StoryProperties Story(params SceneProperties[] scenes)
        {
            // The story is named "Made" with English only, and CachedStory clicks it in the list
            // by that name.
            StoryProperties story = new StoryProperties { id = Guid.NewGuid(), name = "Made", languages = new List<string> { "English" } };
            story.scenes.AddRange(scenes);
            return story;
        }

        public static SceneProperties Scene(string name, params ObjectProperties[] controls)
        {
            // A fresh id for each scene, with the given controls added in order.
            SceneProperties scene = new SceneProperties { id = Guid.NewGuid(), name = name };
            scene.controls.AddRange(controls);
            return scene;
        }

        /// <summary>An image in the middle of the screen with one action.</summary>
        public static ImageProperties Image(string name, TriggerType trigger, params ActionComponent[] components)
        {
            // A 100 by 100 image with a single ControlAction whose one ActionState holds the given
            // components, fired by the given trigger.
            return new ImageProperties
            {
                id = Guid.NewGuid(),
                name = name,
                size = new Vector2(100, 100),
                actions = new List<ControlAction> { new ControlAction(trigger, new ActionState(components)) },
            };
        }

        public void Dispose()
        {
            // The app is closed first; then the global path is restored and the folder is removed
            // with everything in it.
            app.Dispose();
            Application.persistentDataPath = previous;
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }
    }

    public class TouchTests
    {
        private static TextProperties Text(string name)
        {
            // A 100 by 30 text at y 200 whose content is its own name.
            return new TextProperties { id = Guid.NewGuid(), name = name, size = new Vector2(100, 30), position = new Vector3(0, 200, 0), content = name };
        }

        private static ShowComponent Show(TextProperties text)
        {
            // A ShowComponent aimed at the text by its id, used as the single component of a
            // board's actions.
            return new ShowComponent { customTargetId = text.id };
        }

        #region Triggers

        [Fact]
        public void J32_SceneStartFiresWhenItsOwnSceneStarts()
        {
            SceneProperties first = CachedStory.Scene("One", CachedStory.Image("A", TriggerType.SceneStart, new MoveRightComponent { speed = 100 }));
            SceneProperties second = CachedStory.Scene("Two", CachedStory.Image("B", TriggerType.SceneStart, new MoveRightComponent { speed = 100 }));
            using (CachedStory opened = new CachedStory(CachedStory.Story(first, second)))
            {
                opened.app.Run("wait 0.5");
                // MoveRight at speed 100 for 0.5 s has moved A past 20, while B, in the second
                // scene that has not yet started, is still at 0.
                Assert.True(TestApp.Control<ImageControl>("A").rectTransform.anchoredPosition.x > 20);
                ImageControl b = SceneObjects.Story().GetScene(1).GetControls<ImageControl>()[0];
                Assert.Equal(0f, b.rectTransform.anchoredPosition.x);
                opened.app.Run("click Next", "wait 0.5");
                // B's SceneStart action fires only when its own scene starts after Next.
                Assert.True(b.rectTransform.anchoredPosition.x > 20);
            }
        }

        [Fact]
        public void J33_ATapOnTheControlFiresItsTapAction()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("No Audio");
                Transform bear = SceneObjects.Control("Bear").transform;
                app.Run("wait 0.5");
                // Nothing moves the bear in the first half second; the tap action then takes it
                // more than one unit left within 0.2 s.
                Assert.Equal(Vector3.zero, bear.position);
                app.Run("tap Bear", "wait 0.2");
                Assert.True(bear.position.x < -1f);
            }
        }

        [Fact]
        public void J34_SelectFiresWhenAFingerSelectsTheControl()
        {
            StoryProperties story = CachedStory.Story(CachedStory.Scene("S", CachedStory.Image("Button", TriggerType.Select, new MoveRightComponent { speed = 100 })));
            using (CachedStory opened = new CachedStory(story))
            {
                ImageControl button = TestApp.Control<ImageControl>("Button");
                // A single tap selects the control, and selecting it fires the Select action that
                // moves it right.
                opened.app.Run("tap Button", "wait 0.5");
                Assert.True(button.rectTransform.anchoredPosition.x > 20);
            }
        }

        [Fact]
        public void J35_J48_ASecondTapOnTheSelectedControlFiresTapOnSelected()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                ModelControl bear = TestApp.Control<ModelControl>("Bear 1");
                Vector3 start = bear.transform.position;
                app.Run("tap Bear 1", "wait 0.2");
                Assert.Same(bear, SceneObjects.CurrentScene().selectedControl);
                // The first tap only selects Bear 1 and leaves it in place; the second tap on the
                // selected control fires the action that moves it more than a unit.
                Assert.Equal(start.x, bear.transform.position.x, 3);
                app.Run("tap Bear 1", "wait 0.2");
                Assert.True(Vector3.Distance(start, bear.transform.position) > 1f);
            }
        }

        [Fact]
        public void ASuppressedTapDoesNotFireAndTheNextOneDoes()
        {
            StoryProperties story = CachedStory.Story(CachedStory.Scene("S", CachedStory.Image("Button", TriggerType.Tap, new MoveRightComponent { speed = 100, duration = 0.2f })));
            using (CachedStory opened = new CachedStory(story))
            {
                ImageControl button = TestApp.Control<ImageControl>("Button");
                // Suppress drops only the next firing: the first tap leaves the button at 0, and
                // the second moves it right by about 100 * 0.2 = 20, checked against 15.
                button.GetAction(0).Suppress();
                opened.app.Run("tap Button", "wait 0.5");
                Assert.Equal(0f, button.rectTransform.anchoredPosition.x);
                opened.app.Run("tap Button", "wait 0.5");
                Assert.True(button.rectTransform.anchoredPosition.x > 15);
            }
        }

        #endregion

        #region Gestures

        [Fact]
        public void J45_DraggingTheSelectedMovableControlMovesIt()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                Transform bear = SceneObjects.Control("Bear 1").transform;
                app.Run("tap Bear 1");
                Vector3 before = SceneObjects.CurrentScene().mainCamera.WorldToScreenPoint(bear.position);
                app.Run("drag Bear 1 100 -50");
                Vector3 after = SceneObjects.CurrentScene().mainCamera.WorldToScreenPoint(bear.position);
                // Compared in screen space, a drag of (100, -50) pixels moves the bear's
                // projection by the same amount to one decimal place, so it follows the finger.
                Assert.Equal(100f, after.x - before.x, 1);
                Assert.Equal(-50f, after.y - before.y, 1);
            }
        }

        [Fact]
        public void J46_DraggingOffTheSelectedControlRotatesIt()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                Transform bear = SceneObjects.Control("Bear 1").transform;
                Transform parent = bear.parent;
                // The drag starts at screen point 640,100, away from the bear, so it rotates the
                // selected control about its vertical axis: 90 pixels turn it 45 degrees, and it
                // keeps the same parent.
                app.Run("tap Bear 1", "drag 640,100 90 0");
                Assert.Equal(45f, bear.eulerAngles.y, 1);
                Assert.Same(parent, bear.parent);
            }
        }

        [Fact]
        public void J46_AScreenSpaceImageTurnsAboutItsOwnCentre()
        {
            ImageProperties card = new ImageProperties { id = Guid.NewGuid(), name = "Card", size = new Vector2(100, 100), position = new Vector3(-300, 0, 0), rotatable = true };
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("S", card))))
            {
                Transform image = SceneObjects.Control("Card").transform;
                Vector3 position = image.position;
                // A screen-space image turns about z instead: the same 90-pixel drag gives 90
                // degrees, and its position is unchanged because it turns about its own centre.
                opened.app.Run("tap Card", "drag 640,100 90 0");
                Assert.Equal(90f, image.eulerAngles.z, 1);
                Assert.Equal(position.x, image.position.x, 3);
                Assert.Equal(position.y, image.position.y, 3);
            }
        }

        [Fact]
        public void J47_PinchingScalesTheSelectedScalableControl()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                Transform bear = SceneObjects.Control("Bear 2").transform;
                // A pinch by a factor of 2 takes the scale past 1.5, and a 0.5 pinch then brings
                // it back under 1.5.
                app.Run("tap Bear 2", "pinch Bear 2 2");
                Assert.True(bear.localScale.x > 1.5f);
                app.Run("pinch Bear 2 0.5");
                Assert.True(bear.localScale.x < 1.5f);
            }
        }

        [Fact]
        public void TheDeselectButtonTakesTheGesturesTargetAway()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                Transform bear = SceneObjects.Control("Bear 1").transform;
                app.Run("tap Bear 1");
                Assert.True(TestApp.Find("Deselect").activeSelf);
                app.Run("click Deselect");
                Quaternion rotation = bear.rotation;
                // After Deselect, a drag that would otherwise rotate the bear leaves its rotation
                // unchanged, and nothing is selected.
                app.Run("drag 640,100 100 0");
                Assert.Equal(rotation, bear.rotation);
                Assert.Null(SceneObjects.CurrentScene().selectedControl);
            }
        }

        [Fact]
        public void ACameraTapFocusesAControllableCameraOnTheControls()
        {
            SceneProperties second = CachedStory.Scene("Two", new ModelProperties { id = Guid.NewGuid(), name = "Box", position = new Vector3(3, 2, 0) });
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("One"), second)))
            {
                // Every scene's camera is built non-controllable; the editor API turns it on.
                CameraControl camera = SceneObjects.Story().GetScene(1).cameraControl;
                // SetProperty takes the key and the value as strings by ref, and "controlable" is
                // the property name as the code spells it.
                string key = "controlable", value = "true";
                camera.SetProperty(ref key, ref value);
                opened.app.Run("click Next", "wait 0.1");
                // The second scene's camera starts at the origin; a tap at screen 100,100, on no
                // control, focuses it on the Box at (3, 2).
                Assert.Equal(Vector3.zero, camera.camera.position);
                opened.app.Run("tap 100,100");
                Assert.Equal(3f, camera.camera.position.x, 2);
                Assert.Equal(2f, camera.camera.position.y, 2);
            }
        }

        [Fact]
        public void SettingsTogglesSwitchTheOpenStorysCameraRigs()
        {
            SceneProperties scene = CachedStory.Scene("S");
            // The camera is made controllable in its properties, so the scene's camera has gesture
            // rigs for the toggles to switch.
            scene.camera = new CameraProperties { controlable = true };
            using (CachedStory opened = new CachedStory(CachedStory.Story(scene)))
            {
                CameraObject camera = SceneObjects.CurrentScene().cameraControl.camera;
                float zoom = camera.zoomGesture.Sensitivity;
                // Turning off zoom, pan and horizontal orbit zeroes the zoom and pan sensitivities
                // and the orbit's y; the orbit's x stays non-zero because vertical orbit is still
                // on.
                opened.app.Run("click Settings", "click CameraZoom", "click CameraPan", "click CameraOrbitHorizontal");
                Assert.Equal(0f, camera.zoomGesture.Sensitivity);
                Assert.Equal(Vector3.zero, camera.panGesture.Sensitivity);
                Assert.Equal(0f, camera.orbitGesture.Sensitivity.y);
                Assert.NotEqual(0f, camera.orbitGesture.Sensitivity.x);
                // Turning them on again restores the original zoom sensitivity and an orbit y of
                // 1.
                opened.app.Run("click CameraZoom", "click CameraPan", "click CameraOrbitHorizontal");
                Assert.Equal(zoom, camera.zoomGesture.Sensitivity);
                Assert.Equal(1f, camera.orbitGesture.Sensitivity.y);
            }
        }

        #endregion

        #region Flip cards and boards

        [Fact]
        public void J26_ATapFlipsTheCardAndRunsTheFaceUpSide()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Flip cards");
                // Tiger is one face of the card, and the card itself is Tiger's FlipCardControl
                // parent.
                FlipCardControl card = SceneObjects.Control("Tiger").GetComponent<ObjectControl>().GetParent<FlipCardControl>();
                Assert.True(TestApp.Control<ObjectControl>("Tiger").isRunning);
                app.Run("tap Tiger", "wait 0.15");
                float y = card.transform.localEulerAngles.y;
                // Mid-flip after 0.15 s, the card's y angle lies strictly between 10 and 170.
                Assert.True(y > 10 && y < 170);
                app.Run("wait 0.5");
                Assert.True(card.flipCard.isFlipped);
                Assert.Equal(180f, card.transform.localEulerAngles.y, 1);
                // Once flipped to 180 degrees, the Tiger face stops running and the Tiger text
                // face runs.
                Assert.False(TestApp.Control<ObjectControl>("Tiger").isRunning);
                Assert.True(TestApp.Control<ObjectControl>("Tiger text").isRunning);
            }
        }

        [Fact]
        public void J27_J36_J39_MatchingEveryPairOfTheShuffledBoardShowsCompleted()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("Matching 3x4");
                MatchingBoardControl board = TestApp.Control<MatchingBoardControl>("Matching board");
                List<Checkerpiece> pieces = board.checkerboard.pieces;
                // A 3 by 4 board has 12 pieces, each at its own local position.
                Assert.Equal(12, pieces.Count);
                Assert.Equal(12, pieces.Select(p => p.transform.localPosition).Distinct().Count());
                // Cards 2 wide with 0.1 between them, centred on the board; row 0 at the top.
                Assert.Equal(new[] { -3.15f, -1.05f, 1.05f, 3.15f }, pieces.Take(4).Select(p => (float)Math.Round(p.transform.localPosition.x, 2)));
                // Pieces are listed row by row, four to a row, so pieces[4] starts the second row
                // and lies below the first.
                Assert.True(pieces[0].transform.localPosition.y > pieces[4].transform.localPosition.y);
                // Every card starts in the flipped state.
                Assert.True(pieces.All(p => p.GetComponent<FlipCardControl>().flipCard.isFlipped));
                TextControl completed = TestApp.Control<TextControl>("Completed text");
                Assert.True(completed.isHidden);
                List<GuidPair> pairs = ((MatchingBoardProperties)board.properties).matchingPairs.ToList();
                // The order of the pieces on the board differs from the order of the pair ids,
                // which shows the board was shuffled.
                Assert.NotEqual(pairs.SelectMany(p => new[] { p.a, p.b }), pieces.Select(p => p.GetComponent<FlipCardControl>().id));
                foreach (GuidPair pair in pairs)
                {
                    // Tapping both cards of a pair by id and waiting 0.7 s hides them, and after
                    // the last pair the Completed text shows.
                    app.Run($"tap {pair.a}", $"tap {pair.b}", "wait 0.7");
                    Assert.True(TestApp.Control<FlipCardControl>(pair.a.ToString()).isHidden);
                }
                Assert.False(completed.isHidden);
            }
        }

        [Fact]
        public void ABoardComparesTwoCardsAtATimeAndFlipsAMissBack()
        {
            TextProperties matched = Text("Matched"), missed = Text("Missed"), done = Text("Done");
            // Cards are made with flipOnTap false; the pairs are A1 with A2 and B1 with B2, and
            // each board trigger shows its own text.
            FlipCardProperties Card(string name) => new FlipCardProperties { id = Guid.NewGuid(), name = name, flipOnTap = false };
            List<FlipCardProperties> cards = new[] { "A1", "B1", "A2", "B2" }.Select(Card).ToList();
            MatchingBoardProperties board = new MatchingBoardProperties
            {
                id = Guid.NewGuid(),
                name = "Board",
                size = new Checkerboard.Size(2, 2),
                controls = cards,
                matchingPairs = new List<GuidPair> { new GuidPair { a = cards[0].id, b = cards[2].id }, new GuidPair { a = cards[1].id, b = cards[3].id } },
                actions = new List<ControlAction>
                {
                    new ControlAction(TriggerType.Match, new ActionState(Show(matched))),
                    new ControlAction(TriggerType.NotMatch, new ActionState(Show(missed))),
                    new ControlAction(TriggerType.MatchAll, new ActionState(Show(done))),
                },
            };
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("S", matched, missed, done, board))))
            {
                FlipCardControl a1 = TestApp.Control<FlipCardControl>("A1"), a2 = TestApp.Control<FlipCardControl>("A2"), b1 = TestApp.Control<FlipCardControl>("B1");
                // The same card twice counts once; a third card waits until the pair is compared.
                opened.app.Run("tap A1", "tap A1", "tap B1", "tap A2", "wait 0.5");
                // A1 with B1 is a miss, so Missed shows and Matched stays hidden, while A2, tapped
                // during that comparison, is still flipped.
                Assert.False(TestApp.Control<TextControl>("Missed").isHidden);
                Assert.True(TestApp.Control<TextControl>("Matched").isHidden);
                Assert.True(a2.flipCard.isFlipped);
                opened.app.Run("wait 0.6");
                // 0.6 s later the missed pair is back in its flipped state.
                Assert.True(a1.flipCard.isFlipped && b1.flipCard.isFlipped);
                opened.app.Run("tap A1", "tap A2", "wait 0.6");
                // A matched pair is hidden and Matched shows, but Done waits until every pair is
                // matched.
                Assert.True(a1.isHidden && a2.isHidden);
                Assert.False(TestApp.Control<TextControl>("Matched").isHidden);
                Assert.True(TestApp.Control<TextControl>("Done").isHidden);
                opened.app.Run("tap B1", "tap B2", "wait 0.6");
                Assert.False(TestApp.Control<TextControl>("Done").isHidden);
            }
        }

        [Fact]
        public void ABoardLeftMidTurnStartsOverWhenItsSceneComesBack()
        {
            FlipCardProperties Card(string name) => new FlipCardProperties { id = Guid.NewGuid(), name = name, flipOnTap = false };
            List<FlipCardProperties> cards = new[] { "A1", "A2" }.Select(Card).ToList();
            MatchingBoardProperties board = new MatchingBoardProperties
            {
                id = Guid.NewGuid(),
                name = "Board",
                size = new Checkerboard.Size(2, 1),
                controls = cards,
                matchingPairs = new List<GuidPair> { new GuidPair { a = cards[0].id, b = cards[1].id } },
            };
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("One", board), CachedStory.Scene("Two"))))
            {
                FlipCardControl a1 = TestApp.Control<FlipCardControl>("A1"), a2 = TestApp.Control<FlipCardControl>("A2");
                // The turn is left after two taps while the scene changes and comes back, each
                // move given a second to finish; both cards are flipped again, so the turn starts
                // over and a new pair of taps still matches.
                opened.app.Run("tap A1", "tap A2", "click Next", "wait 1", "click Previous", "wait 1");
                Assert.True(a1.flipCard.isFlipped && a2.flipCard.isFlipped);
                opened.app.Run("tap A1", "tap A2", "wait 0.7");
                Assert.True(a1.isHidden && a2.isHidden);
            }
        }

        #endregion

        [Fact]
        public void J21_KaraokeLinesFollowTheClipAndALanguageChangeStartsOver()
        {
            // The audio uses the Elephant sample's asset id with the type for ".mp3", while the
            // cached file CachedStory writes for it is the silent WAV.
            AudioProperties audio = new AudioProperties { id = Guid.NewGuid(), assetObject = new WelviDor.Data.Asset.AssetObject { assetId = Samples.Assets.Audio.Elephant.id, type = SupportedObjects.GetTypeFromExtension(".mp3") } };
            // Each language has two lines, the second starting 0.5 s into the clip.
            TimeContentList Lines(string first, string second) => new TimeContentList { new TimeContent(0f, first), new TimeContent(0.5f, second) };
            SceneProperties scene = CachedStory.Scene("S", new TextAudioProperties
            {
                id = Guid.NewGuid(),
                audio = audio,
                text = new TextProperties { id = Guid.NewGuid(), name = "Lyrics", size = new Vector2(300, 50), useContentDictionary = false },
                contentDictionary = new TimeContentDictionary { { "English", Lines("one", "two") }, { "Japanese", Lines("ichi", "ni") } },
                // As in the Karaoke sample, the action targets the text-audio's own audio.
                actions = new List<ControlAction> { new ControlAction(TriggerType.SceneStart, new ActionState(new AudioComponent { customTargetId = audio.id, main = true })) },
            });
            StoryProperties story = CachedStory.Story(scene);
            story.languages.Add("Japanese");
            story.assets.Add(Samples.Assets.Audio.Elephant);
            // A 3-second clip outlasts every check below, so the lines are driven by playback and
            // not cut off by the clip's end.
            using (CachedStory opened = new CachedStory(story, clipSeconds: 3f))
            {
                TextObject lyrics = TestApp.Control<TextObject>("Lyrics");
                opened.app.Run("wait 0.2");
                // At 0.2 s the first line is shown, and at 0.7 s the second.
                Assert.Equal("one", lyrics.content);
                opened.app.Run("wait 0.5");
                Assert.Equal("two", lyrics.content);
                opened.app.Run("click Language", "click Japanese");
                List<string> shown = new List<string>();
                for (int i = 0; i < 5; i++)
                {
                    shown.Add(lyrics.content);
                    EngineLoop.Step();
                }
                // After the switch to Japanese, five frames record the shown line; empty lines are
                // dropped, and the distinct ones must be ichi then ni, so playback started over in
                // the new language.
                Assert.Equal(new[] { "ichi", "ni" }, shown.Where(line => line.Length > 0).Distinct());
            }
        }
    }
}
