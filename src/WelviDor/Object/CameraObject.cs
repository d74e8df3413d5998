/*
 * Wraps a Unity camera together with Lean Touch pan, orbit, zoom and tap components, and presents
 * the pan position, orbit angles and zoom as one camera pose. SaveDefaultValues takes a snapshot
 * of that pose and the gesture sensitivities. The sensitivity toggles and both reset methods
 * restore from that snapshot, so it has to run first or they restore zeros. The controlable flag
 * gates user focusing and reaches the gestures only when Show runs. Focusing projects target box
 * corners onto the camera plane and pans to their center.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lean.Touch;
using UniRx;
using UnityEngine;

namespace WelviDor.Object {
    public class CameraObject : MonoObject {
        
        [SerializeField]
        private Camera m_camera;
        public Camera camera => m_camera;
        
        [SerializeField]
        private LeanWorldTranslateSmooth m_panGesture;
        public LeanWorldTranslateSmooth panGesture => m_panGesture;
        
        [SerializeField]
        private LeanOrbitSmooth m_orbitGesture;
        public LeanOrbitSmooth orbitGesture => m_orbitGesture;

        [SerializeField]
        private LeanCameraZoomSmooth m_zoomGesture;
        public LeanCameraZoomSmooth zoomGesture => m_zoomGesture;
        
        [SerializeField] 
        private LeanMultiFingerTap m_tapGesture;
        public LeanMultiFingerTap tapGesture => m_tapGesture;
        
        /// <summary>
        /// Pose and sensitivity snapshot filled by SaveDefaultValues; each stays zero until that
        /// call.
        /// </summary>
        private Vector3 defaultPosition;
        private Vector3 defaultRotation;
        private float defaultZoom;

        private float defaultZoomSensitivity;
        private Vector3 defaultPanSensitivity;
        private Vector2 defaultOrbitSensitivity;

        /// <summary>
        /// Scratch list for box corners, rented and returned within a GetFocusBounds call.
        /// </summary>
        private readonly ListPool<Vector3> pointListPool = new ListPool<Vector3>();

        public float zoom {
            get { return zoomGesture.Zoom; }
            set { zoomGesture.Zoom = value; }
        }

        public Vector3 position {
            get { return panGesture.Position; }
            set { panGesture.Position = value; }
        }
        
        public Vector3 rotation {
            get { return orbitGesture.EulerAngles; }
            set { orbitGesture.EulerAngles = value; }
        }
        
        /// <summary>
        /// Set by Enable and Disable; Show passes it to ToggleGestures, and focusing without
        /// systemControl is ignored while it is false.
        /// </summary>
        public bool controlable { get; private set; }

        public bool IsValid() {
            return camera && camera.isActiveAndEnabled;
        }

        public void SaveDefaultValues() {
            defaultZoomSensitivity = zoomGesture.Sensitivity;
            defaultPanSensitivity = panGesture.Sensitivity;
            defaultOrbitSensitivity = orbitGesture.Sensitivity;
            defaultZoom = zoom;
            defaultPosition = position;
            defaultRotation = rotation;
        }

        public override void Show() {

            camera.enabled = true;
            ToggleGestures(controlable);
        }

        public override void Hide() {

            camera.enabled = false;
            ToggleGestures(false);
        }

        public override void Disable() {
            controlable = false;
            ToggleGestures(false);
        }

        /// <summary>
        /// Only raises the flag; the gestures stay off until Show or ToggleGestures turns them on.
        /// </summary>
        public override void Enable() {
            controlable = true;
        }
        
        /// <summary>
        /// True restores the value saved by SaveDefaultValues; false sets zero so the gesture has
        /// no effect.
        /// </summary>
        public void ToggleZoomSensitivity(bool value) {
            zoomGesture.Sensitivity = value ? defaultZoomSensitivity : 0;
        }
        
        public void TogglePanSensitivity(bool value) {
            panGesture.Sensitivity = value ? defaultPanSensitivity : Vector3.zero;
        }
        
        /// <summary>
        /// Changes one orbit axis only, leaving the other untouched.
        /// </summary>
        public void ToggleOrbitSensitivityX(bool value) {
            orbitGesture.Sensitivity.x = value ? defaultOrbitSensitivity.x : 0;
        }
        
        public void ToggleOrbitSensitivityY(bool value) {
            orbitGesture.Sensitivity.y = value ? defaultOrbitSensitivity.y : 0;
        }
        
        public void Reset(bool autoEnable = true) {
            // Read before Disable clears it, so it keeps the state the caller had.
            var controlable = this.controlable;
            Disable();
            position = defaultPosition;
            zoom = defaultZoom;
            rotation = defaultRotation;

            // Enable runs on the main thread after a delay of one frame's deltaTime in seconds,
            // and the subscription is disposed with this object; with autoEnable false the camera
            // stays disabled. Example: deltaTime 0.016 delays it by 16 ms.
            if (controlable & autoEnable)
                Observable.Start(Enable, TimeSpan.FromSeconds(Time.deltaTime), Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(this);

        }
        
        /// <summary>
        /// Behaves like Reset with autoEnable true: a camera that was controlable is re-enabled
        /// after the delay.
        /// </summary>
        public void HardReset() {
            var controlable = this.controlable;
            Disable();
            position = defaultPosition;
            zoom = defaultZoom;
            rotation = defaultRotation;

            if (controlable)
                Observable.Start(Enable, TimeSpan.FromSeconds(Time.deltaTime), Scheduler.MainThread)
                    .Subscribe()
                    .AddTo(this);

        }
        
        public void ToggleGestures(bool value) {
            panGesture.enabled = value;
            orbitGesture.enabled = value;
            zoomGesture.enabled = value;
            tapGesture.enabled = value;
        }

     

        public override void DoUpdate() {
            base.DoUpdate();
        }

        public void FocusOn(Bounds target, float distanceScale = .8f, bool systemControl = false) {
            // User calls do nothing while the camera is not controlable; systemControl lets code
            // focus it anyway.
            if (!controlable && !systemControl) return;
            var focusBounds = GetFocusBounds(ref target);
            FocusOn(ref focusBounds, ref distanceScale);
        }
        public void FocusOn(List<Bounds> targets, float distanceScale = .8f, bool systemControl = false, ListPool<Bounds> pool = null) {
            if (!controlable && !systemControl) return;
            var focusBounds = GetFocusBounds(targets);
            
            // When a pool is given, the targets list goes back to it once its bounds are taken, so
            // the caller must not keep using it.
            pool?.Return(targets);
            FocusOn(ref focusBounds, ref distanceScale);
        }

        private void FocusOn(ref Bounds focusBounds, ref float distanceScale) {
            
            // A zero-size result, such as from an empty target list, leaves the camera where it
            // is; otherwise only the pan position moves, to the center of the projected bounds.
            if (focusBounds.size == Vector3.zero) return;
            
            panGesture.Position = focusBounds.center;
        }

        /// <summary>
        /// Offset backwards along Z that fits a box's largest side in view. Example: largest side
        /// 4, distanceScale 0.8, field of view 60: tan(48°)≈1.11 gives 1.8, doubled to 3.6, plus
        /// near clip 0.3×1.1 gives (0, 0, −3.93).
        /// </summary>
        private Vector3 GetCameraFocusPosition(ref Bounds focusBounds, ref float distanceScale) {
            
        
            float maxBoundsSize = Mathf.Max(focusBounds.size.x, focusBounds.size.y, focusBounds.size.z);
            float cameraDistance = maxBoundsSize / (2.0f * Mathf.Tan(distanceScale * camera.fieldOfView * Mathf.Deg2Rad));
            Vector3 focusPosition = Vector3.back * cameraDistance * 2; // plus 2 for safety / elsewise half the bounds are out of camera frustum

            focusPosition += Vector3.back * camera.nearClipPlane * 1.1f;

            return focusPosition;
        }
        
        /// <summary>
        /// Example: center (0,0,0) and extents (1,2,3) give the eight corners (±1, ±2, ±3). Each
        /// corner is projected onto the camera plane, and the box grows from a zero-size box at the
        /// first projected corner.
        /// </summary>
        private Bounds GetFocusBounds(ref Bounds target) {
            
            var points = pointListPool.Rent();
            
            var rx = target.extents.x;
            var ry = target.extents.y;
            var rz = target.extents.z;
            
            points.Add(target.center + new Vector3(rx,  ry,  rz));
            points.Add(target.center + new Vector3(rx,  ry, -rz));
            points.Add(target.center + new Vector3(-rx, ry,  rz));
            points.Add(target.center + new Vector3(-rx, ry, -rz));
            points.Add(target.center + new Vector3(rx,  -ry,  rz));
            points.Add(target.center + new Vector3(rx,  -ry, -rz));
            points.Add(target.center + new Vector3(-rx, -ry,  rz));
            points.Add(target.center + new Vector3(-rx, -ry, -rz));
            
            if (points.Count <= 0) return new Bounds(Vector3.zero, Vector3.zero);
            
            var bounds = new Bounds(ProjectOnPlane(points[0]), Vector3.zero);
            for (var i = 0; i < points.Count; i++) {
                bounds.Encapsulate(ProjectOnPlane(points[i]));
            }
            pointListPool.Return(points);
            return bounds;
            
        }
        /// <summary>
        /// Works like the single-box version, but gathers eight corners for each target into one
        /// list; an empty list yields a zero-size box at the origin.
        /// </summary>
        private Bounds GetFocusBounds(List<Bounds> targets) {
            var points = pointListPool.Rent();

            for (int i = 0; i < targets.Count; i++) {
                Vector3 center = targets[i].center;
                var rx = targets[i].extents.x;
                var ry = targets[i].extents.y;
                var rz = targets[i].extents.z;
                points.Add(center + new Vector3(rx, ry, rz));
                points.Add(center + new Vector3(rx, ry, -rz));
                points.Add(center + new Vector3(-rx, ry, rz));
                points.Add(center + new Vector3(-rx, ry, -rz));
            
                points.Add(center + new Vector3(rx, -ry, rz));
                points.Add(center + new Vector3(rx, -ry, -rz));
                points.Add(center + new Vector3(-rx, -ry, rz));
                points.Add(center + new Vector3(-rx, -ry, -rz));
            }
            
            if (points.Count <= 0) return new Bounds(Vector3.zero, Vector3.zero);
            
            var bounds = new Bounds(ProjectOnPlane(points[0]), Vector3.zero);
            for (var i = 1; i < points.Count; i++) {
                bounds.Encapsulate(ProjectOnPlane(points[i]));
            }
            pointListPool.Return(points);
            return bounds;
        }

        /// <summary>
        /// Passes this transform's position and forward, so results follow the camera's current
        /// placement.
        /// </summary>
        private Vector3 ProjectOnPlane(Vector3 point) {
            return MathExt.ProjectOnPlane(point, transform.position, transform.forward);
        }
    }
}
