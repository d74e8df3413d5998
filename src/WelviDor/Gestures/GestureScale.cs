/*
 * Pinch-scales a scalable target. It grows its local scale by the amount the two-finger pinch
 * ratio falls short of one, times the sensitivity. The scalable flag is read when the target is
 * set.
 */
using Lean.Touch;
using UnityEngine;

namespace WelviDor.Gestures
{
    public class GestureScale : Gesture
    {
        public float wheelSensitivity = 1;
        public float sensitivity = 1;

        private bool scalable = false;

        public override void SetTarget(ControlSystem.GameObjectControl target)
        {
            base.SetTarget(target);
            if (this.target) scalable = this.target.gameObjectProperties.scalable;
        }
        protected override void OnUpdate()
        {
            if (!scalable) return;

            var fingers = LeanTouch.GetFingers(true, false, 2);
            if (fingers.Count == 0) return;

            // With a ratio of 0.9, a scale of 2 and a sensitivity of 1, the delta is 2 × 0.1 =
            // 0.2, which gives 2.2. A ratio of 1 leaves the scale unchanged.
            var pinchScale = 1 - LeanGesture.GetPinchRatio(fingers, wheelSensitivity);
            var scaleDelta = target.transform.localScale * pinchScale * sensitivity;
            target.transform.localScale += scaleDelta;
        }
    }
}
