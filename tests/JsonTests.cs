/*
 * Checks the JSON layer: a sample story keeps its concrete control, component and transition types
 * through a serialize and deserialize round trip, and the project's colour and enum converters
 * read and write their string forms. It also checks that Clone and the list Copy extension give
 * copies that share no parts with their source. Each test builds its own input, so the tests share
 * no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.Data.Properties;
using WelviDor.TransitionSystem;
using Xunit;

namespace WelviDor.Tests
{
    public class JsonTests
    {
        [Fact]
        public void J52_StoryRoundTripKeepsConcreteTypes()
        {
            StoryProperties story = Samples.GetSampleStory11();
            string json = Json.Serialize(story);
            // Each polymorphic component is written with its full type and assembly name under
            // object_type, and that tag is what lets Deserialize rebuild a ScaleComponent rather
            // than the base class.
            Assert.Contains("\"object_type\":\"WelviDor.ActionSystem.Component.ScaleComponent, Assembly-CSharp\"", json);

            StoryProperties read = Json.Deserialize<StoryProperties>(json);
            SceneProperties scene = read.scenes.Single();
            Assert.Equal(story.scenes[0].background.color2, scene.background.color2);
            TextProperties text = Assert.IsType<TextProperties>(scene.controls.Single());
            Assert.Equal(Color.black, text.fontColor);
            var components = text.actions[0][0].components;
            // The test compares the sequence of runtime types, not the values, so it shows that
            // every component of the first action state came back as the same concrete class in
            // the same order.
            Assert.Equal(story.scenes[0].controls[0].actions[0][0].components.Select(c => c.GetType()), components.Select(c => c.GetType()));
            Assert.IsType<ScaleComponent>(components.Last());
            Assert.Equal(TriggerType.SceneStart, text.actions[0].triggerType);

            // A second sample is round-tripped in one expression to cover transitions: its first
            // scene has a fade and its second a push whose duration of 1 must survive.
            StoryProperties fadeAndPush = Json.Deserialize<StoryProperties>(Json.Serialize(Samples.GetSampleStory00()));
            Assert.IsType<FadeTransition>(fadeAndPush.scenes[0].transition);
            Assert.IsType<PushTransition>(fadeAndPush.scenes[1].transition);
            Assert.Equal(1f, fadeAndPush.scenes[1].transition.duration);
        }

        [Fact]
        public void OwnConvertersReadTheirTextForms()
        {
            Newtonsoft.Json.ColorConverter colors = new Newtonsoft.Json.ColorConverter();
            // Color32(255, 0, 0, 128) is written as hex RGBA, so the alpha of 128 appears as the
            // final 80.
            Assert.Equal("\"#FF000080\"", JsonConvert.SerializeObject((Color)new Color32(255, 0, 0, 128), colors));
            // Six hex digits carry no alpha, and the converter reads them back with full alpha
            // 255.
            Assert.Equal((Color)new Color32(0, 255, 0, 255), JsonConvert.DeserializeObject<Color>("\"#00FF00\"", colors));
            // Text that is not a hex colour reads as default(Color), all channels zero, and does
            // not throw.
            Assert.Equal(default(Color), JsonConvert.DeserializeObject<Color>("\"greenish\"", colors));

            EnumConverter<ImageFit> fits = new EnumConverter<ImageFit>();
            Assert.Equal("\"Envelope\"", JsonConvert.SerializeObject(ImageFit.Envelope, fits));
            Assert.Equal(ImageFit.Stretch, JsonConvert.DeserializeObject<ImageFit>("\"Stretch\"", fits));
            // A name that is not a member of ImageFit falls back to ImageFit.None and does not
            // throw.
            Assert.Equal(ImageFit.None, JsonConvert.DeserializeObject<ImageFit>("\"Huge\"", fits));

            string text = Json.Serialize(new TextProperties());
            // controlType holds a System.Type, which is written as its full type name string and
            // read back as the same type.
            Assert.Contains("\"controlType\":\"WelviDor.ControlSystem.TextControl\"", text);
            Assert.Equal(typeof(WelviDor.ControlSystem.TextControl), Json.Deserialize<TextProperties>(text).controlType);
        }

        [Fact]
        public void ACopiedSceneOrTextAudioOwnsItsPartsAndLeavesTheSourceAlone()
        {
            SceneProperties scene = new SceneProperties { transition = new FadeTransition { duration = 1f } };
            scene.background.useDictionary = true;
            SceneProperties sceneCopy = (SceneProperties)scene.Clone();
            // After cloning, the source's background still has its asset dictionary, while the
            // copy gets its own FadeTransition and camera objects, so edits to the copy cannot
            // reach the source.
            Assert.NotNull(scene.background.assetDictionary);
            Assert.IsType<FadeTransition>(sceneCopy.transition);
            Assert.NotSame(scene.transition, sceneCopy.transition);
            Assert.NotSame(scene.camera, sceneCopy.camera);

            TextAudioProperties karaoke = new TextAudioProperties();
            karaoke.text.useContentDictionary = true;
            TextAudioProperties karaokeCopy = (TextAudioProperties)karaoke.Clone();
            // Changing the copy's text content must leave the source's text unchanged, which shows
            // that the nested TextProperties was copied and not shared.
            karaokeCopy.text.content = "copy";
            Assert.True(karaoke.text.useContentDictionary);
            Assert.NotEqual("copy", karaoke.text.content);
            Assert.NotSame(karaoke.audio, karaokeCopy.audio);
        }

        [Fact]
        public void CopyOfAnEmptyListIsNullOnlyWhenNullable()
        {
            List<string> dst = new List<string> { "old" };
            // With nullable true, an empty source sets the destination to null.
            new List<string>().Copy(ref dst, true);
            Assert.Null(dst);
            dst = new List<string> { "old" };
            List<string> kept = dst;
            // With nullable false, the destination list object is kept and emptied, so another
            // holder of the same reference (kept) also sees the empty list.
            new List<string>().Copy(ref dst, false);
            Assert.Same(kept, dst);
            Assert.Empty(dst);
            // A non-empty source is copied in even when the destination was emptied just before.
            new List<string> { "a" }.Copy(ref dst, true);
            Assert.Equal(new[] { "a" }, dst);
        }
    }
}
