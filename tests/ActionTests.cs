/*
 * Runs the action system end to end: each test builds a story out of scenes, controls, trigger
 * types and action components through the CachedStory helpers, or opens a sample story with
 * TestApp. It then drives the story with scripted commands such as "tap Name" and "wait seconds"
 * and checks controls looked up by name. Audio properties point at the elephant sample clip by
 * asset id, so any story that uses them must go through WithClip, which adds that asset. Every
 * opened story or app sits in a using block so that it is disposed, and the test that changes the
 * global Settings.Volume puts it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.ControlSystem;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using WelviDor.Object;
using WelviDor.Player;
using WelviDor.UI;
using Xunit;

namespace WelviDor.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// True when the Animation under the named control has the clip's state enabled, which is
        /// how the tests tell which clip is running.
        /// </summary>
        private static bool Playing(string model, string clip)
        {
            return SceneObjects.Control(model).GetComponentInChildren<Animation>().GetState(clip).enabled;
        }

        private static AudioProperties Audio(string name)
        {
            AssetData clip = Samples.Assets.Audio.Elephant;
            // Each call gets a fresh Guid, so an AudioComponent can target it through
            // customTargetId; the asset object refers to the elephant clip's id, with the type
            // taken from the ".mp3" extension.
            return new AudioProperties { id = Guid.NewGuid(), name = name, assetObject = new AssetObject { assetId = clip.id, type = SupportedObjects.GetTypeFromExtension(".mp3") } };
        }

        private static TextProperties Text(string name)
        {
            // The content equals the name, and the text sits at (0, 200) with a size of 100 x 30.
            return new TextProperties { id = Guid.NewGuid(), name = name, size = new Vector2(100, 30), position = new Vector3(0, 200, 0), content = name };
        }

        private static StoryProperties WithClip(StoryProperties story)
        {
            // Changes the given story in place and returns that same story, so the call can be
            // nested inside the constructor call.
            story.assets.Add(Samples.Assets.Audio.Elephant);
            return story;
        }

        [Fact]
        public void J37_AudioPlaysItsTargetsClipAtVolumeTimesTheSettingInEachMode()
        {
            // The expected volumes are the component volume times Settings.Volume: Once gives 0.5
            // × 0.5 = 0.25, and Loop, whose volume is left unset, is expected to give 0.5.
            AudioProperties once = Audio("Once"), loop = Audio("Loop"), custom = Audio("Custom");
            SceneProperties scene = CachedStory.Scene("S", CachedStory.Image("Player", TriggerType.SceneStart,
                new AudioComponent { customTargetId = once.id, volume = 0.5f },
                new AudioComponent { customTargetId = loop.id, playMode = ActionComponent.PlayMode.Loop },
                new AudioComponent { customTargetId = custom.id, playMode = ActionComponent.PlayMode.CustomDuration, duration = 2.5f }));
            scene.audios.AddRange(new[] { once, loop, custom });
            // Settings.Volume is global, so the finally block below puts it back to 1 even when an
            // assertion fails.
            Settings.Volume = 0.5f;
            try
            {
                using (CachedStory opened = new CachedStory(WithClip(CachedStory.Story(scene)), clipSeconds: 1f))
                {
                    AudioObject a = TestApp.Control<AudioObject>("Once"), b = TestApp.Control<AudioObject>("Loop"), c = TestApp.Control<AudioObject>("Custom");
                    // The clip lasts 1 s (clipSeconds). At 0.5 s all three play, and only Once
                    // does not loop.
                    opened.app.Run("wait 0.5");
                    Assert.True(a.isPlaying && b.isPlaying && c.isPlaying);
                    Assert.Equal(0.25f, a.volume);
                    Assert.Equal(0.5f, b.volume);
                    Assert.True(!a.loop && b.loop && c.loop);
                    // At 1.5 s Once has played its single 1 s clip, while Loop and Custom, both
                    // looping, are still going.
                    opened.app.Run("wait 1");
                    Assert.False(a.isPlaying);
                    Assert.True(b.isPlaying && c.isPlaying);
                    // At 2.7 s Custom has passed its 2.5 s duration and stopped; Loop never stops
                    // on its own.
                    opened.app.Run("wait 1.2");
                    Assert.False(c.isPlaying);
                    Assert.True(b.isPlaying);
                }
            }
            finally
            {
                Settings.Volume = 1f;
            }
        }

        [Fact]
        public void J38_OpenSceneMovesToTheNextThePreviousOrANamedScene()
        {
            // The scenes are built in reverse so that third.id exists before second targets it;
            // direction -1 means the previous scene, +1 the next, and customTargetId a named
            // scene.
            SceneProperties third = CachedStory.Scene("Three", CachedStory.Image("Back", TriggerType.Tap, new OpenSceneComponent { direction = -1 }));
            SceneProperties second = CachedStory.Scene("Two", CachedStory.Image("Jump", TriggerType.Tap, new OpenSceneComponent { customTargetId = third.id }));
            SceneProperties first = CachedStory.Scene("One", CachedStory.Image("Next", TriggerType.Tap, new OpenSceneComponent { direction = 1 }));
            using (CachedStory opened = new CachedStory(CachedStory.Story(first, second, third)))
            {
                // The short wait gives the scene change time to happen before CurrentScene is
                // read.
                opened.app.Run("tap Next", "wait 0.1");
                Assert.Equal("Two", SceneObjects.CurrentScene().name);
                opened.app.Run("tap Jump", "wait 0.1");
                Assert.Equal("Three", SceneObjects.CurrentScene().name);
                opened.app.Run("tap Back", "wait 0.1");
                Assert.Equal("Two", SceneObjects.CurrentScene().name);
            }
        }

        [Fact]
        public void J39_ShowShowsItsTargetAndHidesItOnStop()
        {
            TextProperties note = Text("Note");
            // With duration 1 and hideOnStop, the note is shown on tap and hidden again once the
            // action stops.
            SceneProperties scene = CachedStory.Scene("S", note, CachedStory.Image("Button", TriggerType.Tap, new ShowComponent { customTargetId = note.id, hideOnStop = true, duration = 1 }));
            using (CachedStory opened = new CachedStory(CachedStory.Story(scene)))
            {
                TextControl text = TestApp.Control<TextControl>("Note");
                Assert.True(text.isHidden);
                opened.app.Run("tap Button", "wait 0.5");
                Assert.False(text.isHidden);
                Assert.True(text.isRunning);
                // The total time is now 1.2 s, past the 1 s duration, so hideOnStop has hidden the
                // note again.
                opened.app.Run("wait 0.7");
                Assert.True(text.isHidden);
            }
        }

        [Fact]
        public void J40_J44_TheDefaultActionRunsFromTheStartAndPausesWhileATapActionAnimates()
        {
            using (TestApp app = new TestApp())
            {
                // In the "No Audio" sample, the bear's default action plays idleSmell from the
                // start and a tap plays run, which pauses idleSmell until run finishes.
                app.Open("No Audio");
                Assert.True(Playing("Bear", "idleSmell"));
                app.Run("tap Bear", "wait 0.2");
                Assert.True(Playing("Bear", "run"));
                Assert.False(Playing("Bear", "idleSmell"));
                TestApp.Until(() => !Playing("Bear", "run"), 150);
                Assert.True(Playing("Bear", "idleSmell"));
            }
        }

        [Fact]
        public void J41_MoveForwardLeavesTheViewThenReturnsToItsOrigin()
        {
            using (TestApp app = new TestApp())
            {
                app.Open("No Audio");
                ModelControl bear = TestApp.Control<ModelControl>("Bear");
                app.Run("tap Bear", "wait 0.5");
                // Precision 0 rounds both values to whole numbers, so any x that rounds to -5
                // after 0.5 s passes.
                Assert.Equal(-5f, bear.transform.position.x, 0);
                // The bear has to leave the view first; it then has to stop back exactly at the
                // origin, as judged by Vector3's approximate ==.
                TestApp.Until(() => !bear.IsVisible(), 60);
                TestApp.Until(() => !bear.IsMoving(), 150);
                Assert.Equal(Vector3.zero, bear.transform.position);
            }
            using (TestApp app = new TestApp())
            {
                app.Open("Gestures");
                ModelControl bear = TestApp.Control<ModelControl>("Bear 1");
                Vector3 origin = bear.transform.position;
                // Two taps in a row restart the action; between two polls the position must never
                // jump by 1 unit or more, and the bear must end within 0.01 of its origin.
                app.Run("tap Bear 1", "tap Bear 1");
                Vector3 last = bear.transform.position;
                float jump = 0f;
                TestApp.Until(() =>
                {
                    jump = Mathf.Max(jump, Vector3.Distance(last, bear.transform.position));
                    last = bear.transform.position;
                    return !bear.IsMoving();
                }, 150);
                Assert.True(jump < 1f);
                Assert.True(Vector3.Distance(origin, last) < 0.01f);
            }
        }

        [Fact]
        public void MoveRightLeavesTheScreenThenSlidesBackToItsOrigin()
        {
            // At 1500 per second each 0.03 s step moves about 45, so a jump of 100 or more can
            // only come from a snap back rather than from sliding.
            ImageProperties image = CachedStory.Image("Runner", TriggerType.SceneStart, new MoveRightComponent { speed = 1500 });
            image.position = new Vector3(300, 100, 0);
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("S", image))))
            {
                RectTransform runner = TestApp.Control<RectTransform>("Runner");
                Vector2 last = runner.anchoredPosition;
                float jump = 0f, farthest = 0f;
                // 60 steps of 0.03 s make 1.8 s: enough to pass x = 600 and slide back to (300,
                // 100).
                for (int i = 0; i < 60; i++)
                {
                    opened.app.Run("wait 0.03");
                    jump = Mathf.Max(jump, (last - runner.anchoredPosition).magnitude);
                    farthest = Mathf.Max(farthest, runner.anchoredPosition.x);
                    last = runner.anchoredPosition;
                }
                Assert.True(farthest > 600f);
                Assert.True(jump < 100f);
                Assert.True((new Vector2(300, 100) - last).magnitude < 0.5f);
            }
        }

        [Fact]
        public void AControlIsVisibleOnlyInsideTheViewAndTheDepthLimit()
        {
            SceneProperties scene = CachedStory.Scene("S", new ModelProperties { id = Guid.NewGuid(), name = "Box" });
            using (CachedStory opened = new CachedStory(CachedStory.Story(scene)))
            {
                ModelControl box = TestApp.Control<ModelControl>("Box");
                // Moves the box and asks whether it is visible. The limits tested are z 85 in, 95
                // out and -12 out, and x 9 in and 10 out.
                bool At(float x, float z)
                {
                    box.transform.position = new Vector3(x, 0, z);
                    return box.IsVisible();
                }
                Assert.True(At(0, 0));
                Assert.True(At(0, 85));
                Assert.False(At(0, 95));
                Assert.False(At(0, -12));
                Assert.True(At(9, 0));
                Assert.False(At(10, 0));
            }
        }

        [Fact]
        public void J42_MoveToReachesItsPositionOverItsDuration()
        {
            SceneProperties scene = CachedStory.Scene("S", CachedStory.Image("Button", TriggerType.Tap, new MoveToComponent { toPosition = new Vector3(200, 100, 0), duration = 1 }));
            using (CachedStory opened = new CachedStory(CachedStory.Story(scene)))
            {
                ImageControl button = TestApp.Control<ImageControl>("Button");
                // After 0.4 s of the 1 s move, x should be only part of the way to 200.
                opened.app.Run("tap Button", "wait 0.4");
                Assert.InRange(button.rectTransform.anchoredPosition.x, 60f, 140f);
                // The total is now 1.2 s, past the duration, so the control must sit exactly on
                // the target.
                opened.app.Run("wait 0.8");
                Assert.Equal(new Vector2(200, 100), button.rectTransform.anchoredPosition);
            }
        }

        [Fact]
        public void J43_RotateAndScaleChangeTheControlBySpeedPerSecond()
        {
            SceneProperties scene = CachedStory.Scene("S", CachedStory.Image("Spinner", TriggerType.SceneStart,
                new RotateComponent { speed = new Vector3(0, 0, 90) }, new ScaleComponent { speed = Vector3.one }));
            using (CachedStory opened = new CachedStory(CachedStory.Story(scene)))
            {
                Transform spinner = SceneObjects.Control("Spinner").transform;
                Vector3 angles = spinner.eulerAngles, scale = spinner.localScale;
                opened.app.Run("wait 1");
                // 90 degrees per second for 1 s; DeltaAngle handles wrap-around, so a reading of
                // 450 or -270 would still count as 90.
                Assert.Equal(90f, Mathf.DeltaAngle(angles.z, spinner.eulerAngles.z), 0);
                // Scale grows by 1 per second, so after 1 s x should be the start value plus 1,
                // checked to one decimal.
                Assert.Equal(scale.x + 1, spinner.localScale.x, 1);
            }
        }

        [Fact]
        public void AStateEndsWithItsMainComponentOtherwiseWhenAllComplete()
        {
            // State 1 ends when its main MoveRight stops at 0.3 s, which also stops Rotate. State
            // 2 has no main component, so it lasts until Scale ends at 1.3 s, and MoveUp stops at
            // 0.6 s. State 3 then moves down at 100 per second.
            ControlAction action = new ControlAction(TriggerType.Tap,
                new ActionState(new MoveRightComponent { speed = 100, duration = 0.3f, main = true }, new RotateComponent { speed = new Vector3(0, 0, 90) }),
                new ActionState(new MoveUpComponent { speed = 100, duration = 0.3f }, new ScaleComponent { speed = Vector3.one, duration = 1f }),
                new ActionState(new MoveUpComponent { speed = -100 }));
            // The trigger is None, and the actions list is replaced by the single Tap action built
            // above.
            ImageProperties image = CachedStory.Image("Button", TriggerType.None);
            image.actions = new List<ControlAction> { action };
            using (CachedStory opened = new CachedStory(CachedStory.Story(CachedStory.Scene("S", image))))
            {
                ImageControl button = TestApp.Control<ImageControl>("Button");
                // At 0.5 s state 2 is 0.2 s in, so y has risen by about 20.
                opened.app.Run("tap Button", "wait 0.5");
                float angle = button.transform.eulerAngles.z;
                Assert.NotEqual(0f, angle);
                Assert.True(button.rectTransform.anchoredPosition.y > 10);
                // At 0.7 s Rotate, stopped with state 1, leaves the angle unchanged.
                opened.app.Run("wait 0.2");
                Assert.Equal(angle, button.transform.eulerAngles.z);
                float high = button.rectTransform.anchoredPosition.y;
                // At 1.0 s MoveUp has stopped but Scale keeps state 2 running, so y holds.
                opened.app.Run("wait 0.3");
                Assert.Equal(high, button.rectTransform.anchoredPosition.y, 1);
                // At 1.5 s state 3 has run for about 0.2 s, bringing y down by about 20.
                opened.app.Run("wait 0.5");
                Assert.True(button.rectTransform.anchoredPosition.y < high - 10);
            }
        }
    }
}
