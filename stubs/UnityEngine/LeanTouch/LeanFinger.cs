// Stand-in for Lean Touch's LeanFinger (one touch, fed by the host through LeanTouch.Simulate*).
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// One finger on the screen. Positions are in screen pixels, origin at the bottom left.
    /// LeanTouch updates it once per frame in the Input phase.
    /// </summary>
    public class LeanFinger
    {
        /// <summary>Host id of the finger (the index given to LeanTouch.SimulateDown).</summary>
        internal int Index;

        /// <summary>True from the frame the finger went down until the frame it went up.</summary>
        internal bool IsActive;

        /// <summary>True only in the frame the finger went down.</summary>
        internal bool Down;

        /// <summary>True only in the frame the finger went up.</summary>
        internal bool Up;

        /// <summary>True only in the frame the finger went up after a short press that barely moved.</summary>
        internal bool Tap;

        internal bool StartedOverGui;
        internal bool IsOverGui;

        internal Vector2 StartScreenPosition;
        internal Vector2 LastScreenPosition;
        internal Vector2 ScreenPosition;

        /// <summary>EngineLoop.time when the finger went down.</summary>
        internal float DownTime;

        /// <summary>Seconds since the finger went down.</summary>
        internal float Age;

        internal LeanFinger(int index)
        {
            Index = index;
        }

        /// <summary>Movement since the last frame, in pixels.</summary>
        internal Vector2 ScreenDelta => ScreenPosition - LastScreenPosition;

        /// <summary>Movement since the finger went down, in pixels.</summary>
        internal Vector2 SwipeScreenDelta => ScreenPosition - StartScreenPosition;

        /// <summary>Movement since the finger went down, scaled by LeanTouch.ScalingFactor.</summary>
        public Vector2 SwipeScaledDelta => Vector2.Multiply(SwipeScreenDelta, LeanTouch.ScalingFactor);

        /// <summary>The world point under the finger, distance units in front of the camera.</summary>
        internal Vector3 GetWorldPosition(float distance, Camera camera)
        {
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }

        /// <summary>The world point that was under the finger last frame.</summary>
        internal Vector3 GetLastWorldPosition(float distance, Camera camera)
        {
            return camera.ScreenToWorldPoint(new Vector3(LastScreenPosition.x, LastScreenPosition.y, distance));
        }
    }
}
