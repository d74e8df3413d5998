/*
 * Describes one scene: a visibility flag, the camera, a background that is an image or a color,
 * the transition, the audio list and the object list. The constructor sets up the default
 * background so it fills the scene. Copy and ShallowCopy both take the base fields first.
 * BasicCopy then gives this scene its own cloned background, camera and transition. Only Copy goes
 * on to copy the audio and object lists; after ShallowCopy those lists keep whatever they held
 * before.
 */
using WelviDor.ControlSystem;
using WelviDor.TransitionSystem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class SceneProperties : ControlProperties
    {
        [DefaultValue(false)]
        [JsonProperty(Order = 10)]
        public bool notPublic = false;

        [DefaultValue(true)]
        [JsonProperty(Order = 11)]
        public CameraProperties camera = new CameraProperties();

        [JsonProperty(Order = 12)]
        public ImageProperties background = new ImageProperties();

        [DefaultValue(typeof(BackgroundType), "Image")]
        [JsonProperty(Order = 13), JsonConverter(typeof(EnumConverter<BackgroundType>))]
        public BackgroundType backgroundType = BackgroundType.Color;

        [JsonProperty(Order = 14)]
        public SceneTransition transition = new SceneTransition();

        [JsonProperty(Order = 15)]
        public List<AudioProperties> audios = new List<AudioProperties>();

        /// <summary>
        /// controls is typed as ObjectProperties, so any of its subclasses can be listed here.
        /// </summary>
        [JsonProperty(Order = 16)]
        public List<ObjectProperties> controls = new List<ObjectProperties>();

        public SceneProperties()
        {
            controlType = typeof(SceneControl);

            // The default background stretches over the whole scene, and both gradient colors
            // start as Settings.DefaultColor.
            background.useDictionary = false;
            background.transformAlignment = TransformAlignment.Stretch;
            background.imageFit = ImageFit.Stretch;
            background.color = Settings.DefaultColor;
            background.color2 = Settings.DefaultColor;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<SceneProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<SceneProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);

            // The guards follow base.Copy, so a self-copy or a source of another type changes only
            // the base fields.
            if (this == src) return;
            if (!(src is SceneProperties)) return;

            
            var copy = src as SceneProperties;
            BasicCopy(copy);

            // Copy children
            copy.audios.Copy(ref audios, false);
            copy.controls.Copy(ref controls, false);
        }
        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);

            if (this == src) return;
            if (!(src is SceneProperties)) return;

            var copy = src as SceneProperties;
            BasicCopy(copy);
        }

        /// <summary>
        /// background, camera and transition are copied, so the copy's changes stay its own.
        /// </summary>
        private void BasicCopy(SceneProperties props)
        {
            notPublic = props.notPublic;
            // Clone returns ControlProperties, so the as cast yields null if the clone is some
            // other type; a null source field also leaves null here.
            background = props.background?.Clone() as ImageProperties;
            backgroundType = props.backgroundType;
            camera = props.camera?.Clone() as CameraProperties;
            transition = props.transition?.Clone();

            // The copy's background takes no asset dictionary; the source keeps its own.
            if (background != null)
            {
                background.useDictionary = false;
                background.assetDictionary = null;
            }
        }
    }
}
