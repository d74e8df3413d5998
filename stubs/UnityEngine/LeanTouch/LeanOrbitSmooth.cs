// Stand-in for Lean Touch's LeanOrbitSmooth (a camera rig rotated by finger drags).
using System;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// EulerAngles is this transform's local rotation in degrees (setting it rotates the transform
    /// at once; there is no smoothing). While enabled, each frame (LateUpdate) a drag of
    /// RequiredFingerCount fingers turns it: the scaled horizontal delta times Sensitivity.x is
    /// added to the yaw (y), the scaled vertical delta times Sensitivity.y is taken from the
    /// pitch (x).
    /// </summary>
    public class LeanOrbitSmooth : MonoBehaviour
    {
        public Vector2 Sensitivity = Vector2.one;

        internal int RequiredFingerCount = 1;

        [NonSerialized]
        private Vector3 eulerAngles;

        [NonSerialized]
        private bool hasAngles;

        public Vector3 EulerAngles
        {
            get
            {
                if (!hasAngles)
                {
                    eulerAngles = transform.localEulerAngles;
                    hasAngles = true;
                }
                return eulerAngles;
            }
            set
            {
                eulerAngles = value;
                hasAngles = true;
                transform.localRotation = Quaternion.Euler(value);
            }
        }

        private void LateUpdate()
        {
            var fingers = LeanTouch.GetFingers(true, false, RequiredFingerCount);
            if (fingers.Count == 0)
                return;
            Vector2 delta = LeanGesture.GetScaledDelta(fingers);
            if (delta.x == 0f && delta.y == 0f)
                return;
            Vector3 angles = EulerAngles;
            angles.x -= delta.y * Sensitivity.y;
            angles.y += delta.x * Sensitivity.x;
            EulerAngles = angles;
        }
    }
}
