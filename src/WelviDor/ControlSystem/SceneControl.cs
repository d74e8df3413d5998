/*
 * Coordinates one scene: a background image control, a camera control and a ControlManager that
 * holds every other control, all driven through the same lifecycle calls. CreateBackgroundCamera
 * has to run before Initialize, Run, ApplyProperties, UpdateProperties, GetControl or
 * IsUsingAsset, because those use cameraControl or backgroundControl without a null check. Saving
 * and loading go through sceneProperties: UpdateProperties copies the children's state into it,
 * ApplyProperties pushes it back, and SetProperty routes keyed edits to the scene, background,
 * camera or transition. Game-object controls that are added report taps through onSelect into
 * SelectControl, which allows one selection at a time and points the scene's gestures at it.
 */
using System;
using System.Collections.Generic;
using WelviDor.Data;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.TransitionSystem;
using WelviDor.Object;
using WelviDor.Gestures;
using UnityEngine;
using UnityEngine.UI.Extensions;

namespace WelviDor.ControlSystem
{
    /// <summary>
    /// RequireComponent makes Unity add a SceneObject to the same GameObject, so the scene getter's
    /// GetComponent has one to find.
    /// </summary>
    [RequireComponent(typeof(SceneObject))]
    public class SceneControl : Control
    {
        public SceneObject scene
        {
            get
            {
                // Run, Stop, DoUpdate and the selection methods read m_scene directly rather than
                // through this getter. The getter must therefore have been read first;
                // CreateBackgroundCamera and AddControl do this.
                if (!m_scene) m_scene = GetComponent<SceneObject>();
                return m_scene;
            }
        }
        private SceneObject m_scene;

        /// <summary>
        /// This yields null if m_data.properties is of another type, and the members below
        /// dereference it without checking.
        /// </summary>
        public SceneProperties sceneProperties => m_data.properties as SceneProperties;

        public CameraControl cameraControl { get; private set; }
        public ImageControl backgroundControl { get; private set; }

        public ObjectControl selectedControlInEditMode
        {
            get => m_selectedControlInEditMode;
            // Null always clears the selection. A non-null value is stored only in Editor mode; in
            // any other mode it is ignored and the previous value is kept.
            private set
            {
                if (!value)
                    m_selectedControlInEditMode = null;
                else if (Settings.Mode == TadaMode.Editor)
                    m_selectedControlInEditMode = value;
            }
        }
        private ObjectControl m_selectedControlInEditMode = null;

        private readonly ControlManager controlManager = new ControlManager();
        /// <summary>
        /// GetAllGameObjectBounds rents its list from this pool, and FocusOnControls passes the
        /// same pool to FocusOn together with that list.
        /// </summary>
        private readonly ListPool<Bounds> boundsListPool = new ListPool<Bounds>();

        public SceneTransition transition
        {
            // A transition is taken lazily from the properties, or a new one is created. A newly
            // created one is not written back to sceneProperties; AddTransition does that, as
            // SetProperty does before it changes one.
            get => m_transition ?? (m_transition = sceneProperties.transition ?? new SceneTransition());
        }
        private SceneTransition m_transition;

        public int audioCount => controlManager.audioCount;
        public int controlCount => controlManager.controlCount;
        public GameObjectControl selectedControl { get; private set; }
        public event Action<SceneControl> onStart;
        public event Action<SceneControl> onSelectControl;

        public bool notPublic => sceneProperties.notPublic;
        /// <summary>
        /// The override below forwards this to Initialize&lt;SceneValueSets, SceneProperties&gt;,
        /// so m_data holds the scene-typed sets that sceneProperties and UpdateValueSets cast to.
        /// </summary>
        public SceneControl() => Initialize<SceneProperties>();

        protected override void Initialize<TProperties>() => Initialize<SceneValueSets, TProperties>();

        /// <summary>
        /// Each control is fetched only while its field is unset, so later calls keep the existing
        /// controls, and the tap handler is not subscribed a second time.
        /// </summary>
        public void CreateBackgroundCamera()
        {
            // backgroundControl
            if (!backgroundControl)
            {
                backgroundControl = scene.backgroundImage.TryGetComponent<ImageControl>();
                backgroundControl.SetParent(scene.backgroundRoot, scene.backgroundRoot);
            }
            // cameraControl
            if (!cameraControl)
            {
                cameraControl = scene.camera.TryGetComponent<CameraControl>();
                cameraControl.onTap += OnTapHandler;
            }
        }

        public void SetDefaultBackgroundCamera()
        {
            if (backgroundControl)
            {
                backgroundControl.UseScreenSize();
                backgroundControl.isSelectable = false;
            }

            if (cameraControl)
            {
                // Approximately also catches tiny nonzero zooms, such as 1e-9, and replaces them
                // with 5 before SaveDefaultValues records the defaults.
                if (Mathf.Approximately(cameraControl.camera.zoom, 0))
                {
                    cameraControl.camera.zoom = 5;
                }
                cameraControl.cameraProperties.controlable = false;
                cameraControl.camera.SaveDefaultValues();
            }
        }

        public override void Clean()
        {
            if (backgroundControl) backgroundControl.Clean();
            if (cameraControl) cameraControl.Clean();
        }

        public void AddControl(ObjectControl control)
        {
            // Null or destroyed controls are ignored.
            if (!control) return;

            // World-space 2D controls are parented through their own SetParent with both canvas
            // roots; every other control goes under the 3D object root.
            switch (control)
            {
                case WorldSpace2DControl control2D:
                    control2D.SetParent(scene.roots.canvas2D, scene.roots.canvas3D);
                    break;
                default:
                    control.transform.SetParent(scene.roots.object3D);
                    break;
            }
            control.parent = this;

            if (control is GameObjectControl gameObjectControl)
            {
                // The handler is attached before the manager stores the control, so a selection
                // raised during Add reaches SelectControl.
                gameObjectControl.onSelect += SelectControl;
            }
            controlManager.Add(control);

            // Outside Editor mode the setter ignores a non-null value, so the edit-mode selection
            // changes only in the editor.
            selectedControlInEditMode = controlManager.selectedInEditMode;
        }
        /// <summary>
        /// A null transition is ignored. A non-null one is stored both in the cache and in the
        /// properties, so the transition getter and saved data refer to the same object.
        /// </summary>
        public void AddTransition(SceneTransition transition)
        {
            if (transition == null) return;
            m_transition = transition;
            sceneProperties.transition = transition;
        }

        public void DeleteControl(Guid id) => controlManager.Delete(id);

        public void InitializeControl(Guid id) => controlManager.Initialize(id);

        /// <summary>
        /// The camera argument is ignored; the base receives the scene camera's Unity Camera, and
        /// all managed controls are then initialized with mainCamera.
        /// </summary>
        public override void Initialize(Camera camera = null)
        {
            base.Initialize(cameraControl.camera.camera);

            cameraControl.Initialize(null);
            controlManager.InitializeAll(mainCamera);
        }
        public override void Deinitialize()
        {
            cameraControl.Deinitialize();

            controlManager.DeinitializeAll();
        }

        public void SelectControlInEditMode(Guid id)
        {
            if (Settings.Mode != TadaMode.Editor) return;
            // The camera is not held by the manager, so its id is matched here before the manager
            // is asked.
            if (cameraControl && cameraControl.id == id)
            {
                selectedControlInEditMode = cameraControl;
                return;
            }
            controlManager.Select(id);
            selectedControlInEditMode = controlManager.selectedInEditMode;
        }
        public Control GetAudioByTarget(Guid targetId) => controlManager.GetAudioByTarget(targetId);
        public Control GetControl(Guid id)
        {
            // cameraControl is dereferenced unguarded, so this needs CreateBackgroundCamera to
            // have run.
            if (cameraControl.id == id) return cameraControl;
            return controlManager.Get(id);
        }
        public T GetControl<T>(Guid id) where T : ObjectControl
        {
            // The camera is returned only when it is a T with the matching id; otherwise the typed
            // lookup falls to the manager.
            if (cameraControl is T && cameraControl.id == id) return cameraControl as T;
            return controlManager.Get<T>(id);
        }
        public List<T> GetControls<T>() where T : ObjectControl => controlManager.GetMany<T>();
        public int Count<T>() where T : ObjectControl => controlManager.Count<T>();
        public int Count<TEqual, TNot>()
            where TEqual : ObjectControl
            where TNot : TEqual
            => controlManager.Count<TEqual, TNot>();
        public bool IsUsingAsset(Guid id)
        {
            // The background image is checked first; the manager answers only if the background
            // does not use the asset.
            if (backgroundControl.IsUsingAsset(id)) return true;
            return controlManager.IsUsingAsset(id);
        }

        public void UpdateLanguageList(List<string> languages) => controlManager.UpdateLanguageList(languages);

        public override void Run()
        {
            // The guard keeps a second call from initializing gestures again or raising onStart
            // twice.
            if (isRunning) return;
            base.Run();

            cameraControl.Run();
            controlManager.RunAll();

            // Gestures are initialized after the camera and controls are running, and onStart
            // fires last, so its handlers see a running scene.
            foreach (var gesture in m_scene.gestures)
            {
                gesture.Initialize(this);
            }
            onStart?.Invoke(this);
        }
        public override void Stop()
        {
            if (!isRunning) return;
            base.Stop();

            // This runs roughly in reverse of Run: gestures are released before the camera and
            // controls stop.
            foreach (var gesture in m_scene.gestures)
            {
                gesture.Deinitialize();
            }
            cameraControl.Stop();
            controlManager.StopAll();
        }
        public override bool Destroy(Guid id)
        {
            // The manager's controls are tried first; only an id it doesn't delete goes to the
            // base.
            if (controlManager.Delete(id)) return true;
            return base.Destroy(id);
        }
        public override object Find(Guid id)
        {
            // The lookup order is base, then camera, then manager, and the first non-null result
            // wins.
            object result = base.Find(id);
            if (result == null) result = cameraControl.Find(id);
            if (result == null) result = controlManager.Find(id);
            return result;
        }

        public void ForceSetAllProperties() => controlManager.ForceSetAllProperties();

        public override void ResetInEditMode()
        {
            // The managed controls are reset before the scene's own base reset.
            controlManager.ForceResetAll();
            base.ResetInEditMode();
        }
        public void ResetCamera(bool autoEnable = true) => cameraControl.Reset(autoEnable);

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
            base.ChangeLanguage(language, defaultLanguage);
            controlManager.ChangeLanguage(language, defaultLanguage);
        }

        public override void DoUpdate()
        {
            // While CanRun is false, neither children nor the SceneObject update; otherwise the
            // camera updates first, then controls, then the scene object.
            if (!CanRun()) return;
            cameraControl.DoUpdate();
            controlManager.Update();

            m_scene.DoUpdate();
        }
        public override void DoFixedUpdate()
        {
            if (!CanRun()) return;
            cameraControl.DoFixedUpdate();
            controlManager.FixedUpdate();
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            scene.SetLayer(layer);
            controlManager.SetLayer(layer);
        }
        public void SetLayers(SceneLayers layers)
        {
            // SetLayer moves the scene and all managed controls to the controls layer.
            // scene.SetLayers runs afterwards, so its per-layer settings override the single layer
            // the scene was just given.
            SetLayer(layers.controls.ToLayer());
            scene.SetLayers(layers);
        }
        public void SetTexture(RenderTexture texture)
        {
            scene.SetTexture(texture);
        }
        #region Functions of Camera
        public void HideCamera() => cameraControl.Hide();
        public void ShowCamera() => cameraControl.Show(true);
        #endregion

        #region Functions of Background
        public void SetBackgroundType(BackgroundType type)
        {
            // No old type is passed here, unlike the backgroundType key in SetProperty, so
            // switching from Image to Color this way keeps the current color.
            ApplyBackgroundType(type);
            sceneProperties.backgroundType = type;
        }
        #endregion

        public void FocusOnControls(bool force = false)
        {
            // When there are no game-object controls the bounds are null and nothing is focused.
            List<Bounds> bounds = GetAllGameObjectBounds();
            if (bounds != null)
            {
                cameraControl.camera.FocusOn(bounds, 0.8f, force, boundsListPool);
            }
        }

        public void FocusOnControls(CameraObject camera, bool force = false)
        {
            List<Bounds> bounds = GetAllGameObjectBounds();
            if (bounds != null)
            {
                camera.FocusOn(bounds, 0.8f, force, boundsListPool);
            }
        }

        /// <summary>
        /// This returns null when there are no GameObjectControls. Otherwise it adds one Bounds per
        /// collider in each control and its children, so controls without colliders can leave the
        /// rented list empty but non-null.
        /// </summary>
        private List<Bounds> GetAllGameObjectBounds()
        {
            List<GameObjectControl> gameObjects = GetControls<GameObjectControl>();
            if (gameObjects.Count <= 0) return null;
            List<Bounds> bounds = boundsListPool.Rent();
            for (int i = 0; i < gameObjects.Count; i++)
            {
                Collider[] colliders = gameObjects[i].GetComponentsInChildren<Collider>();
                if (colliders == null) continue;
                for (int c = 0; c < colliders.Length; c++)
                {
                    bounds.Add(colliders[c].bounds);
                }
            }
            return bounds;
        }

        /// <summary>
        /// Fills the scene's value-set name lists from the enums for background type, transitions,
        /// directions, gradient directions and image fits.
        /// </summary>
        protected override void UpdateValueSets()
        {
            base.UpdateValueSets();
            var valueSets = m_data.valueSets as SceneValueSets;

            EnumNameList.SetTo<BackgroundType>(ref valueSets.backgroundTypes);
            EnumNameList.SetTo<Transitions>(ref valueSets.transitions);
            EnumNameList.SetTo<TransitionDirection>(ref valueSets.transitionDirections);

            EnumNameList.SetTo<GradientDir>(ref valueSets.gradientDirections);
            EnumNameList.SetTo<ImageFit>(ref valueSets.imageFits);
        }

        /// <summary>
        /// Gathers child state into the scene properties: the camera and background property
        /// objects, plus copies of the manager's audios and controls.
        /// </summary>
        protected override void UpdateProperties()
        {
            base.UpdateProperties();
            var p = sceneProperties;

            // CameraControl
            p.camera = cameraControl.properties as CameraProperties;
            // BackgroundControl
            p.background = backgroundControl.properties as ImageProperties;
            // The stored background size is fixed at (1,1); ApplyProperties calls UseScreenSize
            // after assigning it back.
            p.background.size = Vector2.one;
            //Control
            controlManager.CopyAudios(p.audios, false);
            controlManager.CopyControls(p.controls, false);
        }

        public override void SetProperty(ref string key, ref string value)
        {
            // Nested keys carry an inner key/value pair that KeyValueParser splits and forwards to
            // the matching child. A value that fails to parse is dropped, and unknown keys go to
            // the base.
            switch (key)
            {
                #region SceneProperty
                case "notPublic":
                    KeyValueSetter.Set(ref sceneProperties.notPublic, value);
                    break;

                #endregion SceneProperty
                #region BackgroundControl
                case "background":
                    if (KeyValueParser.Parse(value, out var imageKey, out var imageValue))
                        backgroundControl.SetProperty(ref imageKey, ref imageValue);
                    break;
                case "backgroundType":
                    // The old type is captured before SetEnum overwrites it. For example, going
                    // from Image to "Color" passes Image as oldType, so ApplyBackgroundType resets
                    // the color.
                    var oldType = sceneProperties.backgroundType;
                    ApplyBackgroundType(KeyValueSetter.SetEnum(ref sceneProperties.backgroundType, value), oldType);
                    break;
                #endregion BackgroundControl
                #region CameraControl
                case "camera":
                    if (KeyValueParser.Parse(value, out var cameraKey, out var cameraValue))
                        cameraControl.SetProperty(ref cameraKey, ref cameraValue);
                    break;
                #endregion CameraControl
                #region Transition
                case "transition":
                    if (KeyValueParser.Parse(value, out var transitionKey, out var transitionValue))
                    {
                        // A transition made on first read is stored in the properties before it
                        // changes, so the change is saved.
                        AddTransition(transition);
                        transition.SetProperty(ref transitionKey, ref transitionValue);
                    }
                    break;
                #endregion Transition
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        /// <summary>
        /// Pushes stored properties back into the children. The background is resized to the screen
        /// after receiving its properties, and the background type is applied without an old type.
        /// </summary>
        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            var p = sceneProperties;
            // CameraControl
            cameraControl.properties = p.camera;
            // BackgroundControl
            backgroundControl.properties = p.background;
            backgroundControl.UseScreenSize();
            ApplyBackgroundType(p.backgroundType);
        }

        /// <summary>
        /// None clears image and color and restores a stretched, screen-sized background. Image
        /// only removes the color. Color clears the image and resets the color only when coming
        /// from Image. Any other value changes nothing.
        /// </summary>
        protected void ApplyBackgroundType(BackgroundType type, BackgroundType? oldType = null)
        {
            // backgroundcontrol
            switch (type)
            {
                case BackgroundType.None:
                    backgroundControl.SetImageFit(ImageFit.Stretch);
                    backgroundControl.RemoveImage();
                    backgroundControl.ResetColor();
                    backgroundControl.UseScreenSize();
                    break;
                case BackgroundType.Image:
                    backgroundControl.RemoveColor();
                    break;
                case BackgroundType.Color:
                    backgroundControl.SetImageFit(ImageFit.Stretch);
                    backgroundControl.RemoveImage();
                    backgroundControl.UseScreenSize();
                    if (oldType == BackgroundType.Image)
                    {
                        backgroundControl.ResetColor();
                    }
                    break;
            }
        }

        #region Event Function
        /// <summary>
        /// A tap on the camera refits it to the controls without forcing.
        /// </summary>
        private void OnTapHandler() => FocusOnControls(false);
        #endregion Event Function

        #region Control
        /// <summary>
        /// While the scene is not running, every selection is undone. Once a control is selected,
        /// any other control is deselected and the current one is silently reselected, so the first
        /// selection holds until DeselectControl; reselecting the same control does nothing.
        /// Controls the manager does not hold are deselected. An accepted control retargets all
        /// gestures and raises onSelectControl.
        /// </summary>
        private void SelectControl(GameObjectControl control)
        {
            if (!isRunning)
            {
                if (control && control.selectable) control.selectable.Deselect();
                return;
            }
            if (selectedControl)
            {
                if (!ReferenceEquals(selectedControl, control))
                {
                    if (control && control.selectable) control.selectable.Deselect();
                    selectedControl.selectable.SilentSelect();
                }
                return;
            }
            if (!controlManager.Contains(control))
            {
                if (control && control.selectable) control.selectable.Deselect();
                return;
            }
            selectedControl = control;

            foreach (var gesture in m_scene.gestures)
            {
                gesture.SetTarget(selectedControl);
            }
            onSelectControl?.Invoke(this);
        }
        /// <summary>
        /// Clearing selectedControl lets the next SelectControl be accepted. Gestures are released
        /// even when nothing was selected.
        /// </summary>
        public void DeselectControl()
        {
            if (selectedControl) selectedControl.selectable.Deselect();
            foreach (var gesture in m_scene.gestures)
            {
                gesture.DeselectTarget();
            }
            selectedControl = null;
        }
        #endregion Control
    }
}
