/*
 * Property classes for three kinds of game-object controls: world-space 2D, flip card and model.
 * Each constructor records the matching control class in controlType, and Clone and ShallowClone
 * pass the concrete type to generic helpers in the base. Copy and ShallowCopy first run the base
 * version, then copy this class's own fields only when the source is this class or a subclass and
 * is not this object. The JsonProperty orders from 30 up set where these fields fall in the
 * serialized output, and the DefaultValue attributes record each field's default.
 */
using System.Collections.Generic;
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [System.Serializable]
    public class WorldSpace2DProperties : GameObjectProperties
    {
        [DefaultValue(false)]
        [JsonProperty(Order =  30)]
        public bool worldSpace = false;
        
        [DefaultValue(typeof(TransformAlignment), "Center")]
        [JsonProperty(Order = 31)]
        [JsonConverter(typeof(EnumConverter<TransformAlignment>))]
        public TransformAlignment transformAlignment;
        
        [DefaultValue(Default.RectTransformOffset.Zero, typeof(TransformMargin))]
        [JsonProperty(Order = 32)]
        public TransformMargin    transformMargin;

        [DefaultValue(Default.Vector2.One, typeof(Vector2))]
        [JsonProperty(Order = 33)]
        public Vector2 size = Vector2.one;

        public WorldSpace2DProperties()
        {
            controlType = typeof(WorldSpace2DControl);
        }

        public override ControlProperties Clone()
        {
            return Clone<WorldSpace2DProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return ShallowClone<WorldSpace2DProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            BasicCopy(src);
        }

        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            BasicCopy(src);
        }

        /// <summary>
        /// Copy and ShallowCopy share this because none of these four fields holds a nested control
        /// list, so the deep and shallow paths copy them the same way; a source of another type
        /// leaves them unchanged.
        /// </summary>
        private void BasicCopy(ControlProperties src)
        {
            if (this == src) return;
            if (!(src is WorldSpace2DProperties data)) return;
            worldSpace = data.worldSpace;
            transformAlignment = data.transformAlignment;
            transformMargin    = data.transformMargin;
            size               = data.size;
        }
    }
    [System.Serializable]
    public class FlipCardProperties : GameObjectProperties
    {
        [DefaultValue(true)]
        [JsonProperty(Order =  30)]
        public bool flipClockwise = true;

        [DefaultValue(0.5f)]
        [JsonProperty(Order =  31)]
        public float flipDuration = .5f;

        [DefaultValue(true)]
        [JsonProperty(Order = 32)]
        public bool flipOnTap = true;

        [DefaultValue(false)]
        [JsonProperty(Order = 33)]
        public bool upsideDown = false;
        [DefaultValue(Default.Color.White, typeof(Color))]
        [JsonProperty(Order = 34)]

        [JsonConverter(typeof(ColorConverter))]
        public Color frontColor = Color.white;
        [DefaultValue(Default.Color.White, typeof(Color))]
        [JsonProperty(Order = 35)]
        [JsonConverter(typeof(ColorConverter))]
        public Color backColor = Color.white;

        /// <summary>
        /// Controls placed on the front face; null until assigned or copied, like backControls
        /// below.
        /// </summary>
        [JsonProperty(Order = 36)]
        public List<ObjectProperties> frontControls = null;
        [JsonProperty(Order = 37)]
        public List<ObjectProperties> backControls  = null;

        public FlipCardProperties()
        {
            controlType = typeof(FlipCardControl);
        }

        public override ControlProperties Clone()
        {
            return Clone<FlipCardProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return ShallowClone<FlipCardProperties>();
        }

        /// <summary>
        /// Deep copy: after the scalar fields, both nested control lists go through Collection.Copy
        /// with true. The self and type checks come after base.Copy, so the base part is copied
        /// even from a source of another type.
        /// </summary>
        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            if (this == src) return;
            if (!(src is FlipCardProperties data)) return;
            BasicCopy(data);
            Collection.Copy(data.backControls, ref backControls, true);
            Collection.Copy(data.frontControls, ref frontControls, true);
        }

        /// <summary>
        /// Copies only the flags, the duration and the colours; this override leaves frontControls
        /// and backControls untouched.
        /// </summary>
        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            if (this == src) return;
            if (!(src is FlipCardProperties data)) return;
            BasicCopy(data);
        }

        private void BasicCopy(FlipCardProperties src)
        {
            flipClockwise = src.flipClockwise;
            flipDuration  = src.flipDuration;
            flipOnTap     = src.flipOnTap;
            upsideDown    = src.upsideDown;
            backColor     = src.backColor;
            frontColor    = src.frontColor;
        }
    }
    /// <summary>
    /// Adds no fields, so it keeps the inherited Copy and ShallowCopy and overrides only the clone
    /// methods so they produce ModelProperties.
    /// </summary>
    [System.Serializable]
    public class ModelProperties : GameObjectProperties
    {
        public ModelProperties()
        {
            controlType = typeof(ModelControl);
        }

        public override ControlProperties Clone()
        {
            return Clone<ModelProperties>();
        }
        public override ControlProperties ShallowClone()
        {
            return ShallowClone<ModelProperties>();
        }
    }
}
