/*
 * Exercises the editing API on sample stories the player opened: SetProperty with key-value
 * strings on controls and scenes, ActionFactory adding and removing actions, states and
 * components, and StoryControl editing scenes, assets and languages. Each test opens a sample
 * through TestApp inside a ServerFixture, finds controls by the fixed ids below, and edits them.
 * It then checks both the live objects and the properties objects read back from them, which must
 * follow the live state. Destroyed objects are checked only after a short wait, because Unity
 * destroys objects at the end of a frame.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.ControlSystem;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.Object;
using Xunit;

namespace WelviDor.Tests
{
    /// <summary>
    /// The editing API (no player screen reaches it), used on a sample story the player opened.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// Ids of the Bear model and its text in the No Audio sample story.
        /// </summary>
        private static readonly Guid Bear = new Guid("95381e43-10c9-4f83-a2c4-4e5db1dc5f79");
        private static readonly Guid BearText = new Guid("ab21e42f-d957-452f-b7c1-16d32c12e535");

        /// <summary>
        /// The live control of the open story with that name.
        /// </summary>
        internal static T Control<T>(string name) where T : Control
        {
            // Searches every live object of type T and returns the first with that name; First
            // throws when none match.
            return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name);
        }

        [Fact]
        public void J56_SetPropertyTakesKeyValueStringsAndPropertiesFollowTheLiveState()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                SceneControl scene = app.Open("No Audio").currentScene;
                ModelControl bear = scene.GetControl<ModelControl>(Bear);
                // A key sets one component, so "x:2" moves only x, giving position (2, 0, 0) as
                // the show output later confirms.
                bear.SetProperty("position", "x:2");
                bear.SetProperty("rotation", "y:45");
                bear.SetProperty("scalable", "true");
                scene.GetControl<TextControl>(BearText).SetProperty("content", "Big bear");
                // "#FF0000FF" reads as opaque red, which comes back as Color(1, 0, 0, 1) in the
                // scene properties.
                scene.SetProperty("background", "color:#FF0000FF");
                scene.SetProperty("camera", "zoom:7");
                // Key-value numbers read the same under a culture with a decimal comma.
                CultureInfo culture = CultureInfo.CurrentCulture;
                // vi-VN writes decimals with a comma, yet "0.5" must still read as 0.5; the
                // culture is put back right after.
                CultureInfo.CurrentCulture = new CultureInfo("vi-VN");
                scene.SetProperty("transition", "duration:0.5");
                CultureInfo.CurrentCulture = culture;
                scene.backgroundControl.SetProperty("fillMethod", "Radial180");
                scene.backgroundControl.SetProperty("origin180", "Top");
                // fillOrigin holds the origin as an int, so the enum is cast for the comparison.
                Assert.Equal((int)UnityEngine.UI.Image.Origin180.Top, scene.backgroundControl.GetComponent<ImageObject>().image.fillOrigin);
                string shown = app.Run("show");
                Assert.Contains($"model Bear [{Bear}] position (2, 0, 0) rotation (0, 45, 0)", shown);
                Assert.Contains("text \"Big bear\"", shown);

                // Scale changed straight on the transform, not through SetProperty, still shows in
                // the properties read afterwards.
                bear.transform.localScale = new Vector3(3f, 3f, 3f);
                ModelProperties model = (ModelProperties)bear.properties;
                Assert.Equal(new Vector3(2f, 0f, 0f), model.position);
                Assert.Equal(new Vector3(3f, 3f, 3f), model.scale);
                Assert.True(model.scalable);
                SceneProperties properties = (SceneProperties)scene.properties;
                Assert.Equal(new Color(1f, 0f, 0f, 1f), properties.background.color);
                Assert.Equal(7f, properties.camera.zoom);
                Assert.Equal(0.5f, properties.transition.duration);

                // Properties set back are applied to the live control.
                model = Json.Deserialize<ModelProperties>(Json.Serialize(model));
                // After the Json round trip this is a separate object, so the new position reaches
                // the control only once it is assigned to bear.properties.
                model.position = new Vector3(1f, 2f, 3f);
                bear.properties = model;
                Assert.Equal(new Vector3(1f, 2f, 3f), bear.transform.localPosition);
            }
        }

        [Fact]
        public void KeyValueStringsSplitOnceAndChangeNothingWhenTheyDoNotFit()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                SceneControl scene = app.Open("No Audio").currentScene;
                ModelControl bear = scene.GetControl<ModelControl>(Bear);
                // "2" has no key and "w" is not an axis, so both leave the position at zero, while
                // "y 30" still sets y to 30, so a space also works between key and value.
                bear.SetProperty("position", "2");
                bear.SetProperty("position", "w:2");
                bear.SetProperty("rotation", "y 30");
                Assert.Equal(Vector3.zero, bear.transform.localPosition);
                Assert.Equal(30f, bear.transform.localEulerAngles.y, 3);
                // The rest after the first separator goes on to the scene's camera.
                scene.SetProperty("camera", "position:x:3");
                // Both the live camera and the scene properties show the new x.
                Assert.Equal(3f, scene.cameraControl.camera.position.x);
                Assert.Equal(3f, ((SceneProperties)scene.properties).camera.position.x);
            }
        }

        [Fact]
        public void J56_ActionFactoryEditsActionsWithinTheListsOfTheControlType()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                SceneControl scene = app.Open("No Audio").currentScene;
                ModelControl bear = scene.GetControl<ModelControl>(Bear);
                TextControl text = scene.GetControl<TextControl>(BearText);
                // The model's value sets list the trigger types and component types it accepts;
                // the additions below are checked against these lists.
                ObjectValueSets sets = (ObjectValueSets)bear.data.valueSets;
                Assert.Equal(new[] { "SceneStart", "TapOnSelected" }, sets.actionTypes);
                Assert.Contains("AnimationComponent", sets.componentTypes.Keys);

                // "Match" is not in actionTypes and adds nothing, so TapOnSelected makes two
                // actions with the one the model already has.
                ActionFactory.AddActionTo(bear, "Match");
                ActionFactory.AddActionTo(bear, "TapOnSelected");
                ControlAction action = ((ModelProperties)bear.properties).actions.Last();
                Assert.Equal(2, ((ModelProperties)bear.properties).actions.Count);
                Assert.Equal(TriggerType.TapOnSelected, action.triggerType);
                // The new action starts with no states; AddStateTo gives it one at index 0.
                ActionFactory.AddStateTo(bear, action.id);
                ActionState state = action[0];
                ActionFactory.AddComponentTo(bear, action.id, state.id, "AnimationComponent");
                // An unknown component name adds nothing, so the state holds only the
                // AnimationComponent.
                ActionFactory.AddComponentTo(bear, action.id, state.id, "NoSuchComponent");
                Assert.IsType<AnimationComponent>(Assert.Single(Enumerable.Range(0, state.count).Select(i => state[i])));

                // The Set methods take ids, key and value by ref, so they are copied into locals
                // first.
                Guid actionId = action.id, stateId = state.id, componentId = state[0].id;
                string key = "duration", value = "2";
                // "duration" with "2" sets the component's duration to 2.
                bear.SetActionComponentProperty(ref actionId, ref stateId, ref componentId, ref key, ref value);
                Assert.Equal(2f, state[0].duration);
                key = "triggerType";
                value = "SceneStart";
                bear.SetActionProperty(ref actionId, ref key, ref value);
                Assert.Equal(TriggerType.SceneStart, action.triggerType);
                // A tap trigger does not count as a Select trigger.
                Assert.False(TriggerFactory.Is(new TapTrigger(), TriggerType.Select));

                // Removal goes from component to state to action, and afterwards only the model's
                // original action is left.
                ActionFactory.RemoveComponentFrom(bear, actionId, stateId, componentId);
                Assert.Equal(0, state.count);
                ActionFactory.RemoveStateFrom(bear, actionId, stateId);
                Assert.Equal(0, action.count);
                ActionFactory.RemoveActionFrom(bear, actionId);
                Assert.Single(((ModelProperties)bear.properties).actions);

                // A text takes moves but no animation; its last action removed, the list is gone.
                ActionFactory.AddActionTo(text, "TapOnSelected");
                action = ((TextProperties)text.properties).actions.Single();
                ActionFactory.AddStateTo(text, action.id);
                ActionFactory.AddComponentTo(text, action.id, action[0].id, "AnimationComponent");
                ActionFactory.AddComponentTo(text, action.id, action[0].id, new MoveUpComponent());
                Assert.IsType<MoveUpComponent>(Assert.Single(Enumerable.Range(0, action[0].count).Select(i => action[0][i])));
                ActionFactory.RemoveActionFrom(text, action.id);
                Assert.Null(((TextProperties)text.properties).actions);
            }
        }

        [Fact]
        public void ActionEditsReachTheDefaultActionAndTheAudioTargets()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                SceneControl scene = app.Open("No Audio").currentScene;
                ModelControl bear = scene.GetControl<ModelControl>(Bear);
                // An audio control created straight through the factory, which the new component
                // targets by its id through customTargetId.
                AudioControl audio = app.scene.controlFactory.CreateAudio(scene, new AudioProperties());
                ControlAction action = ((ModelProperties)bear.properties).actions.Single();
                AudioComponent sound = new AudioComponent { customTargetId = audio.id };
                ActionFactory.AddComponentTo(bear, action.id, action[0].id, sound);
                // While the component targets it, the scene can find the audio control; removing
                // the component takes it out of the scene at once, and it is destroyed after a
                // short wait.
                Assert.Same(audio, scene.GetControl<AudioControl>(audio.id));
                ActionFactory.RemoveComponentFrom(bear, action.id, action[0].id, sound.id);
                Assert.Null(scene.GetControl<AudioControl>(audio.id));
                app.Run("wait 0.1");
                Assert.True(audio == null);

                // The default action is addressed with its id as both action and state.
                Guid id = bear.defaultAction.id, componentId = bear.defaultAction[0].id;
                string key = "delay", value = "1.5";
                // "delay" with "1.5" reaches the first component of the default action.
                bear.SetActionComponentProperty(ref id, ref id, ref componentId, ref key, ref value);
                Assert.Equal(1.5f, bear.defaultAction[0].delay);
            }
        }

        [Fact]
        public void J56_StoryControlEditsItsScenesAssetsAndLanguages()
        {
            using (new ServerFixture())
            using (TestApp app = new TestApp())
            {
                StoryControl story = app.Open("No Audio");
                SceneControl bearScene = story.GetScene(0), buffaloScene = story.GetScene(1);
                // Bear is added twice and Buffalo once while both are in use, so CleanAssets finds
                // nothing to remove.
                story.AddAsset(Samples.Assets.Bundle.Bear);
                story.AddAsset(Samples.Assets.Bundle.Buffalo);
                story.AddAsset(Samples.Assets.Bundle.Bear);
                Assert.Empty(story.CleanAssets());

                // Index 5 is past the end and leaves the order unchanged; -1 then moves Buffalo to
                // the front.
                story.ReorderScene(new GuidIndex { id = buffaloScene.id, index = 5 });
                Assert.Same(buffaloScene, story.GetScene(1));
                story.ReorderScene(new GuidIndex { id = buffaloScene.id, index = -1 });
                Assert.Equal(new[] { "Buffalo scene", "Bear scene" }, ((StoryProperties)story.properties).scenes.Select(s => s.name));
                // Selecting a scene activates it but keeps it hidden, deactivates the other one,
                // and leaves currentIndex at 0, where Buffalo now is.
                story.SelectScene(buffaloScene.id);
                Assert.True(buffaloScene.gameObject.activeSelf && buffaloScene.isHidden);
                Assert.False(bearScene.gameObject.activeSelf);
                Assert.Equal(0, story.currentIndex);
                // Buffalo is moved back to index 1 and then deleted as the selected scene; after
                // the wait it is destroyed, one scene remains and none is current.
                story.ReorderScene(new GuidIndex { id = buffaloScene.id, index = 1 });
                story.DeleteScene();
                app.Run("wait 0.1");
                Assert.True(buffaloScene == null);
                Assert.Equal(1, story.sceneCount);
                Assert.Null(story.currentScene);
                // With the Buffalo scene gone, its bundle is unused, so CleanAssets removes it and
                // returns its id, leaving a single bear asset despite the double add.
                Assert.Equal(new[] { Samples.Assets.Bundle.Buffalo.id }, story.CleanAssets());
                Assert.Equal("bear", ((StoryProperties)story.properties).assets.Single().name);
                // A scene created with transition null still takes a transition set through
                // SetProperty.
                SceneControl added = app.scene.controlFactory.CreateScene(story, new SceneProperties { name = "Added", transition = null });
                added.SetProperty("transition", "duration:0.5");
                Assert.Equal(0.5f, ((SceneProperties)added.properties).transition.duration);

                // A removed language can no longer become the default: the second
                // SetDefaultLanguage keeps English, and the list is back to English and
                // Vietnamese.
                story.AddLanguage("Korean");
                story.SetDefaultLanguage("Korean");
                Assert.Equal("Korean", story.storyProperties.defaultLanguage);
                story.RemoveLanguage("Korean");
                story.SetDefaultLanguage("Korean");
                Assert.Equal(new[] { "English", "Vietnamese" }, story.storyProperties.languages);
                Assert.Equal("English", story.storyProperties.defaultLanguage);
            }
        }
    }
}
