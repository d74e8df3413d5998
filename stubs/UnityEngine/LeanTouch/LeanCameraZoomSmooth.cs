// Stand-in for Lean Touch's LeanCameraZoomSmooth (a camera rig zoomed by pinching).
using System;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// Zoom is the camera's fieldOfView (orthographicSize for an orthographic camera); setting it
    /// changes the camera at once (there is no smoothing). While enabled, each frame (LateUpdate)
    /// a pinch multiplies it by the pinch ratio raised to Sensitivity (spreading the fingers
    /// zooms in), kept within 1..179 degrees (above 0.01 for orthographic).
    /// </summary>
    public class LeanCameraZoomSmooth : MonoBehaviour
    {
        public float Sensitivity = 1f;

        /// <summary>The zoomed camera; null: one on this GameObject or below.</summary>
        [SerializeField]
        internal Camera Camera;

        /// <summary>Kept for a rig without a camera.</summary>
        [NonSerialized]
        private float zoom = 60f;

        public float Zoom
        {
            get
            {
                Camera camera = LeanTouch.CameraOf(this, Camera);
                if (!camera)
                    return zoom;
                return camera.orthographic ? camera.orthographicSize : camera.fieldOfView;
            }
            set
            {
                zoom = value;
                Camera camera = LeanTouch.CameraOf(this, Camera);
                if (!camera)
                    return;
                if (camera.orthographic)
                    camera.orthographicSize = value;
                else
                    camera.fieldOfView = value;
            }
        }

        private void LateUpdate()
        {
            var fingers = LeanTouch.GetFingers(true, false);
            float ratio = LeanGesture.GetPinchRatio(fingers);
            if (ratio == 1f)
                return;
            float value = Zoom * MathF.Pow(ratio, Sensitivity);
            bool orthographic = LeanTouch.CameraOf(this, Camera) is Camera camera && camera && camera.orthographic;
            Zoom = orthographic ? Mathf.Max(value, 0.01f) : Mathf.Clamp(value, 1f, 179f);
        }
    }
}
