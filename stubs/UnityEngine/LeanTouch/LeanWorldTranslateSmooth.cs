// Stand-in for Lean Touch's LeanWorldTranslateSmooth (a camera rig panned by one-finger drags).
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// Position is this transform's world position (setting it moves the transform at once; there
    /// is no smoothing). While enabled, each frame (LateUpdate) a drag of RequiredFingerCount
    /// fingers moves it so the world point Distance in front of the camera stays under the
    /// fingers, each axis scaled by Sensitivity.
    /// </summary>
    public class LeanWorldTranslateSmooth : MonoBehaviour
    {
        public Vector3 Sensitivity = Vector3.one;

        /// <summary>The camera that maps screen to world; null: one on this GameObject or below.</summary>
        [SerializeField]
        internal Camera Camera;

        internal int RequiredFingerCount = 1;

        /// <summary>Depth (from the camera) of the world plane that follows the fingers.</summary>
        internal float Distance = 10f;

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        private void LateUpdate()
        {
            Camera camera = LeanTouch.CameraOf(this, Camera);
            if (!camera)
                return;
            var fingers = LeanTouch.GetFingers(true, false, RequiredFingerCount);
            if (fingers.Count == 0)
                return;
            Vector3 last = Vector3.zero;
            Vector3 now = Vector3.zero;
            for (int i = 0; i < fingers.Count; i++)
            {
                last += fingers[i].GetLastWorldPosition(Distance, camera);
                now += fingers[i].GetWorldPosition(Distance, camera);
            }
            Vector3 delta = (last - now) / fingers.Count;
            if (delta.sqrMagnitude == 0f)
                return;
            Position += Vector3.Scale(delta, Sensitivity);
        }
    }
}
