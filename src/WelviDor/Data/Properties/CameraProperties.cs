/*
 * Adds camera settings on top of GameObjectProperties: a zoom value and a controlable flag, with
 * CameraControl as the control type. Both copy paths copy the base fields first and then zoom and
 * controlable. Those two are plain values, so the two kinds of copy differ here only in what the
 * base class does.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class CameraProperties : GameObjectProperties
    {
        [DefaultValue(0f)]
        [JsonProperty(Order = 30)]
        public float zoom = 5;

        [DefaultValue(false)]
        [JsonProperty(Order = 31)]
        public bool controlable = false;

        public CameraProperties()
        {
            controlType = typeof(CameraControl);
        }

        public override ControlProperties Clone()
        {
            return this.Clone<CameraProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<CameraProperties>();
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
        /// Copy from src to me
        /// </summary>
        private void BasicCopy(ControlProperties src)
        {
            // Returning here on a self-copy or a non-camera source keeps zoom and controlable
            // unchanged, though the base fields may already have been copied.
            if (this == src) return;
            if (!(src is CameraProperties)) return;

            var copy = src as CameraProperties;
            zoom = copy.zoom;
            controlable = copy.controlable;
        }
    }
}
