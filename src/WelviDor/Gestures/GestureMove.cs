/*
 * Drags a movable target with one finger by moving its screen position by the finger's screen
 * delta and converting back to world space. The movable flag is read once, when the target is set.
 */
using Lean.Touch;
using UnityEngine;

namespace WelviDor.Gestures
{
    public class GestureMove : Gesture
    {
        private bool movable = false;

        public override void SetTarget(ControlSystem.GameObjectControl target)
        {
            base.SetTarget(target);
            if (this.target) movable = this.target.gameObjectProperties.movable;
        }

        

        protected override void OnUpdate()
        {
            if (!movable || !fingerOnTarget) return;

            // Fingers that started over GUI are left out, and the list is empty unless exactly one
            // finger qualifies.
            var fingers = LeanTouch.GetFingers(true, false, 1);
            if (fingers.Count == 0) return;

            var screenDeltaPos = LeanGesture.GetScreenDelta(fingers);
            // The screen point keeps the target's depth in z. For example, (100, 200, 5) plus a
            // delta of (10, -4) gives (110, 196, 5), so the target stays the same distance from
            // the camera.
            var pos = scene.mainCamera.WorldToScreenPoint(target.transform.position);
            pos += (Vector3)screenDeltaPos;
            target.transform.position = scene.mainCamera.ScreenToWorldPoint(pos);
        }
    }
}
