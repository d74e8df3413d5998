/*
 * Drives a camera object from stored camera properties and forwards its taps. Initialize and
 * Deinitialize attach and remove the tap listener. Run enables camera control only when the
 * properties allow it, and every DoUpdate switches the camera's gestures off while any
 * touch-selectable object is selected. Property changes arrive as key/value strings and update
 * both the stored properties and the live camera. UpdateTransform copies the live camera back into
 * the properties, which is the reverse of ApplyPropertiesToTransform.
 */
using WelviDor.Data;
using WelviDor.Data.Properties;
using WelviDor.Object;
using DG.Tweening;
using System;
using UnityEngine;

namespace WelviDor.ControlSystem
{
    [RequireComponent(typeof(CameraObject))]
    public class CameraControl : GameObjectControl
    {
        /// <summary>
        /// The component is looked up lazily and cached; Unity's bool conversion of a destroyed
        /// component is false, so it is looked up again.
        /// </summary>
        private CameraObject m_camera;
        public CameraObject camera
        {
            get
            {
                if (!m_camera) m_camera = GetComponent<CameraObject>();
                return m_camera;
            }
        }
        /// <summary>
        /// Null if the data's properties are not CameraProperties.
        /// </summary>
        public CameraProperties cameraProperties => m_data.properties as CameraProperties;

        public CameraControl() : base()
        {
            Initialize<CameraProperties>();
        }

        public override void Initialize(Camera camera = null)
        {
            base.Initialize(camera);
            // Old listeners are cleared first, so repeated Initialize calls leave exactly one tap
            // handler.
            this.camera.tapGesture.OnTap.RemoveAllListeners();
            this.camera.tapGesture.OnTap.AddListener(OnTapHandler);
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            camera.tapGesture.OnTap.RemoveAllListeners();
            // The camera is reset without being enabled again.
            Reset(false);
        }

        public void Reset(bool autoEnable = true)
        {
            camera.Reset(autoEnable);
        }

        public override void Run()
        {
            base.Run();
            // The flag is read on each Run, so a change made through SetProperty takes effect on
            // the next Run.
            if (cameraProperties.controlable)
            {
                camera.Enable();
            }
            else
            {
                camera.Disable();
            }
        }

        public override void Stop()
        {
            base.Stop();
            camera.Disable();
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            camera.DoUpdate();
            // While anything is selected, the camera gestures are turned off so that touches act
            // on the selection alone; they turn back on in the first frame with no selection.
            if (camera.controlable)
            {
                var selectables = Lean.Touch.LeanSelectable.Instances;
                for(int i = 0; i < selectables.Count;i++)
                {
                    if (selectables[i].IsSelected)
                    {
                        camera.ToggleGestures(false);
                        return;
                    }
                }

                camera.ToggleGestures(true);
            }
        }

        protected override void OnShow()
        {
            base.OnShow();
            camera.Show();
        }

        protected override void OnHide()
        {
            base.OnHide();
            camera.Hide();
        }

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "position":
                    // The value holds a key and a value of its own. KeyValueSetter updates the
                    // stored vector, and the result is pushed to the camera, so both stay in step.
                    if(KeyValueParser.Parse(value,out var positionKey, out var positionValue))
                    {
                        camera.position = KeyValueSetter.Set(ref cameraProperties.position, positionKey, positionValue);
                    }
                    break;
                case "rotation":
                    if (KeyValueParser.Parse(value, out var rotationKey, out var rotationValue))
                    {
                        camera.rotation = KeyValueSetter.Set(ref cameraProperties.rotation, rotationKey, rotationValue);
                    }
                    break;
                case "zoom":
                    KeyValueSetter.Set(ref cameraProperties.zoom, value);
                    camera.zoom = cameraProperties.zoom;
                    break;
                // Only stored; the camera is enabled or disabled by the next Run.
                case "controlable":
                    KeyValueSetter.Set(ref cameraProperties.controlable, value);
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        /// <summary>
        /// Captures the camera's live zoom, position and rotation into the properties, for example
        /// after the user has moved the camera.
        /// </summary>
        public override void UpdateTransform()
        {
            var properties = cameraProperties;
            properties.zoom = camera.zoom;
            properties.position = camera.position;
            properties.rotation = camera.rotation;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            // After the properties have been applied, the camera records its current values as its
            // defaults.
            camera.SaveDefaultValues();
        }

        protected override void ApplyPropertiesToTransform()
        {
            var properties = cameraProperties;
            camera.zoom = properties.zoom;
            camera.position = properties.position;
            camera.rotation = properties.rotation;
        }

        private void OnTapHandler()
        {
            // Taps are dropped while CanRun is false.
            if (!CanRun()) return;
            onTap?.Invoke();
        }
        public event Action onTap;
    }
}
