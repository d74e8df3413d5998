/*
 * Holds the transform and interaction settings shared by scene objects: position, scale and
 * rotation as Vector3 values, plus flags saying whether the object may be moved, rotated or
 * scaled. IsInteractable folds those flags into one answer. The copy methods copy the
 * ObjectProperties fields through the base class before copying these value fields.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class GameObjectProperties : ObjectProperties
    {
        [DefaultValue(Default.Vector3.Zero, typeof(Vector3))]
        [JsonProperty(Order = 20)]
        public Vector3 position = Vector3.zero;

        [DefaultValue(Default.Vector3.One, typeof(Vector3))]
        [JsonProperty(Order = 21)]
        public Vector3 scale = Vector3.one;

        [DefaultValue(Default.Vector3.Zero, typeof(Vector3))]
        [JsonProperty(Order = 22)]
        public Vector3 rotation = Vector3.zero;

        [DefaultValue(false)]
        [JsonProperty(Order = 23)]
        public bool movable = false;

        /// <summary>
        /// rotatable is a Bool2; it is assigned from a plain bool here and compared with true in
        /// IsInteractable, so both directions rely on Bool2's conversions to and from bool.
        /// </summary>
        [DefaultValue(Default.Bool2.False, typeof(Bool2))]
        [JsonProperty(Order = 24)]
        public Bool2 rotatable = false;

        [DefaultValue(false)]
        [JsonProperty(Order = 25)]
        public bool scalable = false;

        public GameObjectProperties()
        {
            controlType = typeof(GameObjectControl);
        }

        /// <summary>
        /// Returns false only when movable, scalable and rotatable are all off; any one of them
        /// being on makes the object interactable.
        /// </summary>
        public bool IsInteractable()
        {
            return movable == true || scalable == true || rotatable == true;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<GameObjectProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<GameObjectProperties>();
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

        private void BasicCopy(ControlProperties src)
        {
            // Subclasses such as CameraProperties and ParticleProperties pass this type test too,
            // so their transform and flags are copied here before their own fields.
            if (this == src) return;
            if (!(src is GameObjectProperties)) return;

            var copy = src as GameObjectProperties;
            
            position = copy.position;
            scale = copy.scale;
            rotation = copy.rotation;
            movable = copy.movable;
            rotatable = copy.rotatable;
            scalable = copy.scalable;
        }
    }
}
