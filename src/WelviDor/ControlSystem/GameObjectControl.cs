/*
 * Keeps a Unity transform in sync with its GameObjectProperties and can give the object a trigger
 * BoxCollider and a LeanSelectable, so that a touch selection raises onSelect. ApplyProperties
 * copies the stored position, scale and rotation onto the transform, and UpdateProperties copies
 * them back. SetProperty edits one stored field and pushes the result straight to the transform.
 * MakeSelectable builds the collider first when none exists; Clean, BeforeInitialize and
 * DestroyUnneededComponents strip these pieces again. IsVisible tests the renderer or collider box
 * against the main camera's viewport, and IsMoving reports whether any move action cached during
 * Initialize is playing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UniRx;

using Lean.Touch;

using WelviDor.Data;
using WelviDor.Data.Properties;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;



namespace WelviDor.ControlSystem
{
    public class GameObjectControl : ObjectControl,
        IRenderable,
        ITapOnSelected
    {
        /// <summary>
        /// Raised from the LeanSelectable listener wired in MakeSelectable; the finger is dropped
        /// and subscribers receive only this control.
        /// </summary>
        public event Action<GameObjectControl> onSelect;
        public event Action<GameObjectControl> onTapOnSelected;

        public LeanSelectable selectable { get; private set; }

        public BoxCollider collider { get; private set; }

        /// <summary>
        /// Scratch buffer for the eight projected box corners in IsVisible. As a field, it is
        /// reused on each call instead of being allocated.
        /// </summary>
        private readonly Vector3[] viewPoints = new Vector3[8];
        /// <summary>
        /// Set by DestroyUnneededComponents; once true, UpdateCollider no longer rebuilds the
        /// collider.
        /// </summary>
        private bool destroyedUnneedComponents = false;
        private List<MoveComponent> moveComponents = new List<MoveComponent>();
        private List<MoveToComponent> moveToComponents = new List<MoveToComponent>();

        /// <summary>
        /// Searched with GetComponentInChildren on every access, so it yields the first Renderer on
        /// this object or its children, or null when there is none.
        /// </summary>
        public virtual Renderer renderer
        {
            get
            {
                return GetComponentInChildren<Renderer>();
            }
        }

        /// <summary>
        /// Prefers the collider box over the renderer box, and falls back to ObjectControl's bounds
        /// when neither exists.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                if (collider) return collider.bounds;
                else if (renderer) return renderer.bounds;
                else return base.bounds;
            }
        }

        public virtual Vector3 localPosition
        {
            get
            {
                return transform.localPosition;
            }
            set
            {
                transform.localPosition = value;
            }
        }
        public virtual Vector3 localEulerAngles
        {
            get
            {
                return transform.localEulerAngles;
            }
            set
            {
                transform.localEulerAngles = value;
            }
        }
        public virtual Vector3 localScale
        {
            get
            {
                return transform.localScale;
            }
            set
            {
                transform.localScale = value;
            }
        }
        /// <summary>
        /// Cast with as, so it yields null when the stored properties are not GameObjectProperties.
        /// </summary>
        public GameObjectProperties gameObjectProperties
        {
            get
            {
                return m_data.properties as GameObjectProperties;
            }
        }

        /// <summary>
        /// Local flag OR-ed with the property flag in IsInteractable. ResetInEditMode sets it, and
        /// BeforeInitialize clears it in Preview mode so that only the properties decide.
        /// </summary>
        public bool interactable { get; set; } = false;


        /// <summary>
        /// Subclass constructors run after this and call their own Initialize with a narrower
        /// properties type, which replaces this choice.
        /// </summary>
        public GameObjectControl() : base()
        {
            Initialize<GameObjectProperties>();
        }

        /// <summary>
        /// Interactable objects keep their selectable and collider; all others lose both components
        /// from this object.
        /// </summary>
        public override void Clean()
        {
            if (IsInteractable()) return;

            DestroySelectable();
            DestroyCollider();
        }

        /// <summary>
        /// Runs only in Preview mode. It tears down and rebuilds from scratch: MakeSelectable calls
        /// MakeCollider, which creates a box only if the properties say interactable, and a
        /// selectable is attached only when that box exists.
        /// </summary>
        protected virtual void BeforeInitialize()
        {
            if (Settings.Mode != TadaMode.Preview) return;

            interactable = false;
            DestroySelectable();
            DestroyCollider();
            MakeSelectable();
        }

        public override void Initialize(UnityEngine.Camera camera)
        {
            // Runs before base initialization, so the collider and selectable already match the
            // mode when ObjectControl initializes.
            BeforeInitialize();
            base.Initialize(camera);

            // Cleared first so that a repeated Initialize does not add the same action components
            // twice.
            moveComponents.Clear();
            moveToComponents.Clear();

            moveComponents.AddRange(this.GetActionComponents<MoveComponent>());
            moveToComponents.AddRange(this.GetActionComponents<MoveToComponent>());
        }

        public override void Deinitialize()
        {
            base.Deinitialize();

            moveComponents.Clear();
            moveToComponents.Clear();
        }

        /// <summary>
        /// Forces interactable and a trigger box whatever the properties say, but leaves no
        /// selectable. AfterMakeCollider lets subclasses fit the box before the base reset runs.
        /// </summary>
        public override void ResetInEditMode()
        {
            interactable = true;
            DestroySelectable();
            collider = this.TryGetComponent<BoxCollider>();
            collider.isTrigger = true;
            AfterMakeCollider();
            base.ResetInEditMode();
        }

        public bool IsInteractable()
        {
            return interactable || gameObjectProperties.IsInteractable();
        }

        public bool IsVisible()
        {
            // A renderer that Unity reports as not visible to any camera ends the test early.
            if (renderer && !renderer.isVisible) return false;
            if (!mainCamera || !mainCamera.isActiveAndEnabled) return false;

            // With neither box source, only the pivot is tested. For example, a pivot at viewport
            // (0.5, 0.5, 3) is inside when Settings.ZDepth is at least 3, and a negative z (behind
            // the camera) is outside.
            if (!collider && !renderer)
            {
                Vector3 point = mainCamera.WorldToViewportPoint(transform.position);
                bool inside = true;

                if (point.z < 0 || point.z > Settings.ZDepth) inside = false;
                if (point.x < 0 || point.x > 1f) inside = false;
                if (point.y < 0 || point.y > 1f) inside = false;

                return inside;
            }
            else
            {
                // Unlike the bounds property, this prefers the renderer box over the collider box.
                Bounds _bounds;
                if (renderer) _bounds = renderer.bounds;
                else _bounds = collider.bounds;

                float x = _bounds.extents.x;
                float y = _bounds.extents.y;
                float z = _bounds.extents.z;

                // The eight corners are center ± extents on each axis, projected to viewport space
                // where x and y run from 0 to 1 across the view and z is the distance from the
                // camera.
                viewPoints[0] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(x, y, z));
                viewPoints[1] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(x, y, -z));
                viewPoints[2] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(-x, y, z));
                viewPoints[3] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(-x, y, -z));
                viewPoints[4] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(x, -y, z));
                viewPoints[5] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(x, -y, -z));
                viewPoints[6] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(-x, -y, z));
                viewPoints[7] = mainCamera.WorldToViewportPoint(_bounds.center + new Vector3(-x, -y, -z));

                // One corner inside both the viewport and the depth range is enough to count as
                // visible.
                for (int i = 0; i < viewPoints.Length; i++)
                {
                    if (viewPoints[i].z >= 0 && viewPoints[i].z <= Settings.ZDepth)
                        if (viewPoints[i].x >= 0 && viewPoints[i].x <= 1f)
                            if (viewPoints[i].y >= 0 && viewPoints[i].y <= 1f)
                                return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike DestroyCollider and DestroySelectable, this searches children too and uses
        /// deferred Destroy. The flag it sets stops UpdateCollider from recreating a collider
        /// afterwards.
        /// </summary>
        public override void DestroyUnneededComponents()
        {
            var colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                Destroy(colliders[i]);
            }
            var selectables = GetComponentsInChildren<LeanSelectable>();
            for (int i = 0; i < selectables.Length; i++)
            {
                Destroy(selectables[i]);
            }
            destroyedUnneedComponents = true;
        }

        /// <summary>
        /// The properties object is a reference type (it comes from an as cast), so these writes
        /// land in the stored data.
        /// </summary>
        public override void UpdateTransform()
        {
            GameObjectProperties properties = gameObjectProperties;
            properties.position = localPosition;
            properties.scale = localScale;
            properties.rotation = localEulerAngles;
        }

        protected override void OnShow()
        {
            Toggle(true);
        }

        protected override void OnHide()
        {
            Toggle(false);
        }

        /// <summary>
        /// The transform is read back after the base update, so stored position, scale and rotation
        /// match what is on screen.
        /// </summary>
        protected override void UpdateProperties()
        {
            base.UpdateProperties();
            UpdateTransform();
        }

        /// <summary>
        /// The transform is applied before any selectable is built. Editor mode gets no selectable
        /// here; ResetInEditMode handles edit mode on its own.
        /// </summary>
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            ApplyPropertiesToTransform();

            if (!IsInteractable()) return;
            if (Settings.Mode == TadaMode.Editor) return;
            MakeSelectable();
        }

        /// <summary>
        /// Changes only the transform; the stored properties keep their old values until
        /// UpdateProperties runs.
        /// </summary>
        public virtual void ResetTransform()
        {
            localPosition = Vector3.zero;
            localScale = Vector3.one;
            localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// For position, scale and rotation, the value is split into a sub-key and a sub-value. The
        /// stored vector is edited by ref and the returned vector goes straight to the transform.
        /// If parsing fails, nothing changes. movable and scalable take the raw value, and unknown
        /// keys go to the base.
        /// </summary>
        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "position":
                    {
                        if (KeyValueParser.Parse(value, out var paramKey, out var paramValue))
                            localPosition = KeyValueSetter.Set(ref gameObjectProperties.position, paramKey, paramValue);
                    }
                    break;

                case "scale":
                    {
                        if (KeyValueParser.Parse(value, out var paramKey, out var paramValue))
                            localScale = KeyValueSetter.Set(ref gameObjectProperties.scale, paramKey, paramValue);
                    }
                    break;

                case "rotation":
                    {
                        if (KeyValueParser.Parse(value, out var paramKey, out var paramValue))
                            localEulerAngles = KeyValueSetter.Set(ref gameObjectProperties.rotation, paramKey, paramValue);
                    }
                    break;
                case "movable":
                    KeyValueSetter.Set(ref gameObjectProperties.movable, value);
                    break;
                case "rotatable":
                    {
                        if (KeyValueParser.Parse(value, out var paramKey, out var paramValue))
                            KeyValueSetter.Set(ref gameObjectProperties.rotatable, paramKey, paramValue);
                    }
                    break;
                case "scalable":
                    KeyValueSetter.Set(ref gameObjectProperties.scalable, value);
                    break;

                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        protected virtual void ApplyPropertiesToTransform()
        {
            GameObjectProperties properties = gameObjectProperties;
            localPosition = properties.position;
            localScale = properties.scale;
            localEulerAngles = properties.rotation;
        }

        protected virtual void UpdateCollider()
        {
            if (destroyedUnneedComponents) return;
            MakeCollider();
        }

        protected virtual void AfterMakeCollider()
        {
        }

        /// <summary>
        /// Always removes the current collider on this object first. Only an interactable object
        /// gets a new trigger box, but AfterMakeCollider runs in both cases, so overrides must
        /// handle a null collider.
        /// </summary>
        public void MakeCollider()
        {
            DestroyCollider();
            if (IsInteractable())
            {
                collider = this.TryGetComponent<BoxCollider>();
                collider.isTrigger = true;
            }
            AfterMakeCollider();
        }


        protected virtual void AfterMakeSelectable()
        {
        }

        /// <summary>
        /// A failed MakeCollider leaves collider null and skips the selectable. Removing all
        /// listeners before adding one keeps OnSelect from firing twice when the selectable is
        /// reused.
        /// </summary>
        public void MakeSelectable()
        {
            if (!collider) MakeCollider();

            if (collider)
            {
                selectable = collider.TryGetComponent<LeanSelectable>();
                selectable.CheckLayer = true;
                selectable.IgnoreStartedOverGui = false;
                selectable.OnSelect.RemoveAllListeners();
                selectable.OnSelect.AddListener(OnSelect);
            }
            AfterMakeSelectable();
        }


        private void DestroyCollider()
        {
            // 현재 오브젝트에서만 찾는다.
            Collider collider = GetComponent<Collider>();
            // DestroyImmediate, so that a collider built right after in MakeCollider is a new
            // component and not the one still pending removal.
            if (collider) GameObject.DestroyImmediate(collider);
            this.collider = null;
        }

        private void DestroySelectable()
        {
            // 현재 오브젝트에서만 찾는다.
            var selectable = GetComponent<LeanSelectable>();
            // DestroyImmediate, as for the collider, so MakeSelectable right after this cannot
            // reuse the old selectable.
            if (selectable) GameObject.DestroyImmediate(selectable);
            this.selectable = null;
        }

        /// <summary>
        /// Toggles only the first renderer found, so other renderers in children keep their state.
        /// </summary>
        private void Toggle(bool value)
        {
            if (collider) collider.enabled = value;
            if (renderer) renderer.enabled = value;
        }

        private void OnSelect(LeanFinger finger)
        {
            onSelect?.Invoke(this);
        }


        // interface ITapOnSelected
        public void TapOnSelected()
        {
            onTapOnSelected?.Invoke(this);
        }

        /// <summary>
        /// True as soon as any cached MoveTo or Move component reports Playing. The lists are
        /// filled in Initialize and emptied in Deinitialize, so outside that span this returns
        /// false.
        /// </summary>
        public bool IsMoving()
        {
            if (moveToComponents.Count > 0)
            {
                foreach (MoveToComponent component in moveToComponents)
                {
                    if (component.propgress == ActionProgress.Playing)
                        return true;
                }
            }

            if (moveComponents.Count > 0)
            {
                foreach (MoveComponent component in moveComponents)
                {
                    if (component.propgress == ActionProgress.Playing)
                        return true;
                }
            }

            return false;
        }
    }
}
