/*
 * Forwards a tap on the selected target once the target has first had a full press and release.
 * Finger down on the target sets ready, the release after it sets firstTap, and a tap is delivered
 * only when both are set. Deselecting the target clears firstTap.
 */
using Lean.Touch;
using UnityEngine;

namespace WelviDor.Gestures
{
    public class GestureTap : Gesture
    {
        private bool ready = false;
        private bool firstTap = false;

        public override void Initialize(ControlSystem.SceneControl scene)
        {
            base.Initialize(scene);
            // The handler is removed before it is added, so repeated Initialize calls subscribe it
            // only once.
            LeanTouch.OnFingerTap -= OnFingerTap;
            LeanTouch.OnFingerTap += OnFingerTap;
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            LeanTouch.OnFingerTap -= OnFingerTap;
        }

        public override void DeselectTarget()
        {
            base.DeselectTarget();
            // After a new selection, the target needs a full press and release again before any
            // tap is forwarded.
            firstTap = false;
        }

        protected override void OnFingerDown(LeanFinger finger)
        {
            base.OnFingerDown(finger);
            if (IsTargetMoving()) return;
            // Every press resets ready, so a press that starts off the target blocks the tap that
            // follows.
            ready = fingerOnTarget;
        }

        protected override void OnFingerUp(LeanFinger finger)
        {
            base.OnFingerUp(finger);
            if (IsTargetMoving()) return;
            if (ready && !firstTap)
                firstTap = true;
        }

        private void OnFingerTap(LeanFinger finger)
        {
            if (!target || !isEnabled || IsTargetMoving()) return;

            if (!firstTap || !ready) return;

            target.TapOnSelected();
            // Clearing ready means each press delivers at most one tap.
            ready = false;
        }
    }
}
