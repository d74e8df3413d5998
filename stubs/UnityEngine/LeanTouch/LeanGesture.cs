// Stand-in for Lean Touch's LeanGesture (deltas and pinch ratio of a set of fingers).
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    public static class LeanGesture
    {
        /// <summary>Average movement of the fingers since the last frame, in pixels (zero for none).</summary>
        public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
        {
            if (fingers == null || fingers.Count == 0)
                return Vector2.zero;
            Vector2 sum = Vector2.zero;
            for (int i = 0; i < fingers.Count; i++)
                sum += fingers[i].ScreenDelta;
            return Vector2.Divide(sum, fingers.Count);
        }

        /// <summary>GetScreenDelta scaled by LeanTouch.ScalingFactor.</summary>
        public static Vector2 GetScaledDelta(List<LeanFinger> fingers)
        {
            return Vector2.Multiply(GetScreenDelta(fingers), LeanTouch.ScalingFactor);
        }

        /// <summary>
        /// Last frame's spread of the fingers divided by this frame's (mean distance to their
        /// centre): below 1 when they move apart, above 1 when they close, 1 for fewer than two
        /// fingers. There is no mouse wheel here, so wheelSensitivity has no effect.
        /// </summary>
        public static float GetPinchRatio(List<LeanFinger> fingers, float wheelSensitivity = 0)
        {
            if (fingers == null || fingers.Count < 2)
                return 1f;
            float last = Spread(fingers, true);
            float now = Spread(fingers, false);
            if (now <= 0f || last <= 0f)
                return 1f;
            return last / now;
        }

        private static float Spread(List<LeanFinger> fingers, bool last)
        {
            Vector2 centre = Vector2.zero;
            for (int i = 0; i < fingers.Count; i++)
                centre += last ? fingers[i].LastScreenPosition : fingers[i].ScreenPosition;
            centre = Vector2.Divide(centre, fingers.Count);
            float total = 0f;
            for (int i = 0; i < fingers.Count; i++)
                total += ((last ? fingers[i].LastScreenPosition : fingers[i].ScreenPosition) - centre).magnitude;
            return total / fingers.Count;
        }
    }
}
