// Stand-in for Lean Touch's LeanSelect (selects the LeanSelectable under a finger that goes down).
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// When a finger goes down, casts a ray from Camera through the finger's screen point and
    /// selects the nearest enabled LeanSelectable one of whose enabled colliders' world bounds the
    /// ray hits; every other selected LeanSelectable is deselected first. A finger down on nothing
    /// deselects all. Without a Camera this does nothing.
    /// </summary>
    public class LeanSelect : LeanComponent<LeanSelect>
    {
        /// <summary>When true (default), a finger down that hits nothing deselects every selectable.</summary>
        internal bool AutoDeselect = true;

        public Camera Camera { get; set; }

        /// <summary>
        /// Selection for a finger that went down: the first enabled LeanSelect (in enable order)
        /// whose ray hits something selects it; if none hits, selectables are deselected.
        /// </summary>
        internal static void SelectUnder(LeanFinger finger)
        {
            bool deselect = false;
            LeanSelect[] selects = Instances.ToArray();
            for (int i = 0; i < selects.Length; i++)
            {
                LeanSelect select = selects[i];
                if (!select || !select.isActiveAndEnabled || !select.Camera)
                    continue;
                LeanSelectable hit = select.FindUnder(finger);
                if (hit)
                {
                    LeanSelectable.DeselectAllExcept(hit);
                    hit.Select(finger);
                    return;
                }
                deselect |= select.AutoDeselect;
            }
            if (deselect)
                LeanSelectable.DeselectAllExcept(null);
        }

        /// <summary>The nearest selectable under the finger as seen by Camera, or null.</summary>
        internal LeanSelectable FindUnder(LeanFinger finger)
        {
            Camera camera = Camera;
            camera.ScreenPointToRay(finger.ScreenPosition, out Vector3 origin, out Vector3 direction);

            LeanSelectable best = null;
            float bestDistance = float.PositiveInfinity;
            LeanSelectable[] all = LeanSelectable.Instances.ToArray();
            for (int i = 0; i < all.Length; i++)
            {
                LeanSelectable selectable = all[i];
                if (!selectable || !selectable.isActiveAndEnabled)
                    continue;
                if (selectable.IgnoreStartedOverGui && finger.StartedOverGui)
                    continue;
                if (selectable.CheckLayer && (camera.cullingMask & (1 << selectable.gameObject.layer)) == 0)
                    continue;
                List<Component> components = selectable.gameObject.components;
                for (int c = 0; c < components.Count; c++)
                {
                    if (!(components[c] is Collider collider) || !collider || !collider.enabled)
                        continue;
                    if (RayHitsBox(origin, direction, collider.bounds, out float distance) && distance < bestDistance)
                    {
                        best = selectable;
                        bestDistance = distance;
                    }
                }
            }
            return best;
        }

        /// <summary>
        /// Slab test of the ray origin + t * direction (t >= 0) against an axis-aligned box;
        /// distance is the t where the ray enters it (0 when the origin is inside).
        /// </summary>
        internal static bool RayHitsBox(Vector3 origin, Vector3 direction, Bounds box, out float distance)
        {
            Vector3 min = box.min;
            Vector3 max = box.max;
            float enter = 0f;
            float exit = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                float d = axis == 0 ? direction.x : axis == 1 ? direction.y : direction.z;
                float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
                float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > enter)
                    enter = t1;
                if (t2 < exit)
                    exit = t2;
                if (enter > exit)
                    return false;
            }
            distance = enter;
            return true;
        }
    }
}
