/*
 * Rotates a target by placing it for a while under a pivot object at the target's centre and
 * turning that pivot. Initialize creates one pivot each for 3D objects, screen-space canvases and
 * world-space canvases under the scene roots. A drag that starts off the target sets ready, and
 * while one finger stays down OnUpdate attaches the target and accumulates Euler angles on the
 * pivot. Releasing the finger detaches it again with its world placement kept.
 */
using Lean.Touch;
using UnityEngine;
using WelviDor.Object;
using WelviDor.ControlSystem;

namespace WelviDor.Gestures
{
    public class GestureRotate : Gesture
    {
        /// <summary>
        /// The x factor scales vertical drag and the y factor scales horizontal drag. In screen
        /// space, x scales horizontal drag onto z.
        /// </summary>
        public Vector2 sensitivity = Vector2.one;
        /// <summary>
        /// When set, the x angle stays between -90 and 90 degrees.
        /// </summary>
        public bool clampUpDown = false;

        private readonly ObjectRoots parents = new ObjectRoots();
        private WorldSpace2DControl w2DTarget;
        /// <summary>
        /// Per-axis permissions read from the target's properties when the target is set.
        /// </summary>
        private Bool2 rotatable = false;
        /// <summary>
        /// The pivot the target is attached to at the moment, or null when it is detached.
        /// </summary>
        private Transform parent;
        /// <summary>
        /// Angles accumulated since the last attach; they are applied to the pivot as its local
        /// rotation.
        /// </summary>
        private Vector3 angles;
        /// <summary>
        /// True only for a touch that began off the target while the target was not moving.
        /// </summary>
        private bool ready = false;

        public override void SetTarget(ControlSystem.GameObjectControl target)
        {
            base.SetTarget(target);
            if (target) rotatable = target.gameObjectProperties.rotatable;
            w2DTarget = this.target as WorldSpace2DControl;
        }

        public override void Initialize(SceneControl scene)
        {
            base.Initialize(scene);
            var roots = this.scene.scene.roots;
            if (!parents.object3D)
            {
                var root = new GameObject("PARENT");
                parents.object3D = root.transform;
                parents.object3D.SetParent(roots.object3D);
            }
            if (!parents.canvas2D)
            {
                var root = new GameObject("PARENT");
                parents.canvas2D = root.AddComponent<RectTransform>();
                parents.canvas2D.SetParent(roots.canvas2D, false);
                // The screen-space canvas pivot is placed at the target's world centre through
                // position in AttachToParent. The other pivots use localPosition.
                parents.canvas2D.anchoredPosition = Vector3.zero;
            }
            if (!parents.canvas3D)
            {
                var root = new GameObject("PARENT");
                parents.canvas3D = root.AddComponent<RectTransform>();
                parents.canvas3D.SetParent(roots.canvas3D);
            }
            // Clearing the field does not move a target back out of a pivot; it only makes the
            // next AttachToParent choose a pivot again.
            parent = null;
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            parent = null;
            rotatable = false;
        }

        protected override void OnFingerDown(LeanFinger finger)
        {
            base.OnFingerDown(finger);
            if (IsTargetMoving()) return;
            // Rotation responds to drags that start beside the target. Touches that start on the
            // target are left to the other gestures.
            ready = !fingerOnTarget;
        }

        protected override void OnFingerUp(LeanFinger finger)
        {
            base.OnFingerUp(finger);
            if (IsTargetMoving()) return;
            ready = false;
            DetachFromParent();
        }

        private Vector3 GetTargetCenter()
        {
            if (!target) return Vector3.zero;

            if (w2DTarget)
            {
                // The offset from the rect's pivot to its centre is scaled by the rect size and
                // converted to world space.
                var center = w2DTarget.rectTransform.pivot.ToCenterPivot();
                var size = w2DTarget.rectTransform.sizeDelta;
                var pos = w2DTarget.rectTransform.TransformPoint(new Vector3(center.x * size.x, center.y * size.y));
                // For a screen-space canvas, depth is flattened to 0.
                if (!w2DTarget.isWorldSpace) pos.z = 0;
                return pos;
            }
            else
            {
                return target.bounds.center;
            }
        }

        private Transform GetParent()
        {
            if (w2DTarget)
            {
                if (w2DTarget.isWorldSpace)
                    return parents.canvas3D;
                else
                    return parents.canvas2D;
            }
            else if (target)
                return parents.object3D;
            else
                return null;
        }

        private void AttachToParent()
        {
            if (parent) return;

            parent = GetParent();
            if (!parent) return;

            // HIERARCHY
            var siblingIndex = target.transform.GetSiblingIndex();
            // The pivot takes the target's sibling slot, and DetachFromParent puts the target back
            // at that index.
            parent.SetSiblingIndex(siblingIndex);

            if (w2DTarget && !w2DTarget.isWorldSpace && parent is RectTransform parentRect)
            {
                parentRect.position = GetTargetCenter();
            }
            else
            {
                parent.localPosition = GetTargetCenter();
            }
            // The pivot starts unrotated each time, so the accumulated angles give the whole
            // rotation of this drag.
            parent.transform.eulerAngles = Vector3.zero;

            // SetParent keeps world placement by default, so the target does not jump when it is
            // attached.
            target.transform.SetParent(parent);
            angles = Vector3.zero;
        }

        private void DetachFromParent()
        {
            if (!parent || !target) return;

            var siblingIndex = parent.GetSiblingIndex();
            // The target goes to the pivot's own parent and keeps its world position and rotation,
            // so the rotation it was given stays.
            target.transform.SetParent(parent.parent, true);
            target.transform.SetSiblingIndex(siblingIndex);
            parent = null;
        }

        protected override void OnUpdate()
        {
            if (rotatable == false || !ready) return;

            // A frame with no single qualifying finger detaches the target; otherwise the first
            // such frame attaches it.
            var fingers = LeanTouch.GetFingers(true, false, 1);
            if(fingers.Count == 0)
            {
                DetachFromParent();
            }
            else
            {
                AttachToParent();
            }
            if (!parent) return;

            var scaledDelta = LeanGesture.GetScaledDelta(fingers);

            if (w2DTarget && !w2DTarget.isWorldSpace)
            {
                // In screen space only rotation about z makes sense, so horizontal drag turns the
                // target in the screen plane.
                angles.z += scaledDelta.x * sensitivity.x;
                angles.x = angles.y = 0;
            }
            else
            {
                // Vertical drag tilts about x, and horizontal drag turns about y with its sign
                // flipped. For example, a scaled delta of (0.2, 0.1) with unit sensitivity adds
                // 0.1 to x and -0.2 to y.
                var deltaX = scaledDelta.y * sensitivity.x;
                var deltaY = -scaledDelta.x * sensitivity.y;

                if (!Mathf.Approximately(deltaX, 0f) || !Mathf.Approximately(deltaY, 0f))
                {
                    angles.x += deltaX;
                    angles.y += deltaY;

                    if (clampUpDown)
                    {
                        // The clamp runs only in frames where x changed.
                        if (!Mathf.Approximately(deltaX, 0f))
                        {
                            if (angles.x < -90) angles.x = -90;
                            else if (angles.x > 90) angles.x = 90;
                        }
                    }
                }

                // Disallowed axes are zeroed after the sums, so they never build up.
                if (!rotatable.x) angles.x = 0;
                if (!rotatable.y) angles.y = 0;
            }

            parent.localRotation = Quaternion.Euler(angles);
        }
    }
}
