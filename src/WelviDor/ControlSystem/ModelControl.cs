/*
 * Fits a ModelObject's trigger BoxCollider to the model's mesh vertices instead of renderer
 * bounds. For a skinned model, it also puts the bones back in the pose captured the first time
 * those bounds were measured. The renderer is resolved once: a SkinnedMeshRenderer is preferred,
 * otherwise a MeshRenderer with its MeshFilter. CalculateBounds temporarily moves the transform to
 * the origin with no rotation and unit scale while it measures. Show, hide and layer changes are
 * passed on to the model, and IAnimator.Stop and Deinitialize restore the saved pose.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Lean.Touch;
using WelviDor.ActionSystem;
using WelviDor.ActionSystem.Component;
using WelviDor.ActionSystem.Trigger;
using WelviDor.Data;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.Object;

namespace WelviDor.ControlSystem
{
    [RequireComponent(typeof(ModelObject))]
    public class ModelControl : GameObjectControl,
        IAnimator
    {
        /// <summary>
        /// Looked up once and cached. RequireComponent keeps a ModelObject on the same object.
        /// </summary>
        private ModelObject m_model = null;
        public ModelObject model
        {
            get
            {
                if (!m_model) m_model = GetComponent<ModelObject>();
                return m_model;
            }
        }

        /// <summary>
        /// Maps each bone transform to its local transform data. SaveOriginalPose fills it and
        /// RestoreOriginalPose writes it back.
        /// </summary>
        private readonly Dictionary<Transform, TransformData> boneMap = new Dictionary<Transform, TransformData>();

        private Renderer m_renderer;
        private SkinnedMeshRenderer m_skinnedRenderer;
        private MeshFilter m_meshFilter;
        /// <summary>
        /// The chained assignment sets both fields. When no skinned renderer exists, both are null
        /// and a MeshRenderer with its MeshFilter is used. If nothing is found, the search repeats
        /// on the next access. This getter also fills m_skinnedRenderer and m_meshFilter, which
        /// CalculateBounds depends on.
        /// </summary>
        public override Renderer renderer
        {
            get
            {
                if (!m_renderer) m_renderer = m_skinnedRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
                if (!m_renderer)
                {
                    m_renderer = GetComponentInChildren<MeshRenderer>();
                    m_meshFilter = GetComponentInChildren<MeshFilter>();
                }
                return m_renderer;
            }
        }
        public bool autoStopAnimation { get; set; }

        public AnimationController animationController { get; private set; } = null;
        public ModelProperties modelProperties
        {
            get
            {
                return m_data.properties as ModelProperties;
            }
        }




        public ModelControl() : base()
        {
            Initialize<ModelProperties>();
        }

        /// <summary>
        /// Virtual, so the base constructor's Initialize&lt;GameObjectProperties&gt; call already
        /// reaches this override. ModelValueSets is therefore in place from the first call, and the
        /// constructor then repeats it with ModelProperties.
        /// </summary>
        protected override void Initialize<TProperties>()
        {
            Initialize<ModelValueSets, TProperties>();
        }

        public override void Initialize(UnityEngine.Camera camera)
        {
            // A box built while the scene was hidden found no renderer and came out empty; the
            // scene is shown by now, so the box is fitted to the model again.
            if (collider) AfterMakeCollider();
            base.Initialize(camera);
        }

        public override void Run()
        {
            base.Run();
        }

        public override void Stop()
        {
            base.Stop();
        }

        /// <summary>
        /// Explicit interface member: a Stop call made through IAnimator only restores the pose,
        /// while the public Stop above only runs the base stop.
        /// </summary>
        void IAnimator.Stop()
        {
            RestoreOriginalPose();
        }

        public override void Deinitialize()
        {
            base.Deinitialize();
            RestoreOriginalPose();
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            model.SetLayer(layer);
        }

        protected override void OnShow()
        {
            base.OnShow();
            model.Show();
        }

        protected override void OnHide()
        {
            base.OnHide();
            model.Hide();
        }

        /// <summary>
        /// Exports the animation names into the value sets. This is skipped while Awake has not yet
        /// created the controller.
        /// </summary>
        protected override void UpdateValueSets()
        {
            base.UpdateValueSets();
            if (animationController == null) return;
            ModelValueSets valueSets = m_data.valueSets as ModelValueSets;
            valueSets.animations.Clear();
            valueSets.animations.AddRange(animationController.animationNames);
        }

        protected override void UpdateProperties()
        {
            base.UpdateProperties();
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
        }

        /// <summary>
        /// The renderer argument is evaluated before CalculateBounds runs, which fills the cached
        /// renderer fields it checks. The collider's center and size come from the measured box,
        /// with size equal to twice the extents.
        /// </summary>
        protected override void AfterMakeCollider()
        {
            if (collider)
            {
                Bounds _bounds = CalculateBounds(renderer);
                collider.center = _bounds.center;
                collider.size = _bounds.extents * 2;
            }
            else
            {
                base.AfterMakeCollider();
            }
        }

        /// <summary>
        /// Returns at once when the map already holds bones, so the pose from the first measurement
        /// is the one kept.
        /// </summary>
        private void SaveOriginalPose(SkinnedMeshRenderer[] renderers)
        {
            if (boneMap.Count > 0) return;
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                for (int i = 0; i < renderer.bones.Length; i++)
                {
                    // Renderers that share one skeleton list the same bones; each is kept once.
                    boneMap[renderer.bones[i].transform] = renderer.bones[i].transform.GetLocalData();
                }
            }
        }

        /// <summary>
        /// Does nothing until a skinned measurement has saved a pose.
        /// </summary>
        private void RestoreOriginalPose()
        {
            if (boneMap.Count <= 0) return;
            foreach (KeyValuePair<Transform, TransformData> pair in boneMap)
            {
                pair.Key.SetLocal(pair.Value);
            }
        }

        /// <summary>
        /// For example, a model at position (5,0,0), rotation (0,90,0) and scale 2 is set to the
        /// origin, no rotation and scale 1, measured, then set back to those three values. Without
        /// a skinned renderer or mesh filter, the bounds property is returned unchanged.
        /// </summary>
        private Bounds CalculateBounds(Renderer renderer)
        {
            Bounds _bounds = bounds;
            if (m_skinnedRenderer || m_meshFilter)
            {
                Transform transform = this.transform;
                Vector3 position = transform.position;
                transform.position = Vector3.zero;
                Vector3 eulerAngles = transform.eulerAngles;
                transform.eulerAngles = Vector3.zero;
                Vector3 localScale = transform.localScale;
                transform.localScale = Vector3.one;
                if (m_skinnedRenderer)
                {
                    var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
                    _bounds = GetBoundsFromVertices(renderers);
                    SaveOriginalPose(renderers);
                }
                else if (m_meshFilter)
                {
                    _bounds = GetBoundsFromVertices(GetComponentsInChildren<MeshFilter>());
                }
                transform.position = position;
                transform.eulerAngles = eulerAngles;
                transform.localScale = localScale;
            }
            return _bounds;
        }

        /// <summary>
        /// BakeMesh captures the current pose into a temporary Mesh, which is destroyed once its
        /// vertices are read. With no vertices at all, the result is a zero-size box at the origin.
        /// </summary>
        private Bounds GetBoundsFromVertices(SkinnedMeshRenderer[] renderers)
        {
            Bounds bounds = new Bounds();
            bool empty = true;
            foreach (SkinnedMeshRenderer renderer in renderers)
            {
                Mesh mesh = new Mesh();
                renderer.BakeMesh(mesh);
                Vector3[] vertices = mesh.vertices;
                Destroy(mesh);
                for (int i = 0; i < vertices.Length; i++)
                {
                    // The bounds start at the first vertex, so they don't stretch to include the
                    // pivot.
                    Vector3 point = renderer.transform.TransformPoint(vertices[i]);
                    if (empty) bounds = new Bounds(point, Vector3.zero);
                    else bounds.Encapsulate(point);
                    empty = false;
                }
            }
            return bounds;
        }

        /// <summary>
        /// Filters without a shared mesh are skipped. With no vertices at all, the result is a
        /// zero-size box at the origin.
        /// </summary>
        private Bounds GetBoundsFromVertices(MeshFilter[] filters)
        {
            Bounds bounds = new Bounds();
            bool empty = true;
            foreach (MeshFilter filter in filters)
            {
                // sharedMesh is read, as mesh would make the filter its own copy.
                if (!filter.sharedMesh) continue;
                Vector3[] vertices = filter.sharedMesh.vertices;
                for (int i = 0; i < vertices.Length; i++)
                {
                    Vector3 point = filter.transform.TransformPoint(vertices[i]);
                    if (empty) bounds = new Bounds(point, Vector3.zero);
                    else bounds.Encapsulate(point);
                    empty = false;
                }
            }
            return bounds;
        }

        private void SuppressTapTrigger(LeanFinger finger)
        {
            Vector2 delta = finger.SwipeScaledDelta;
            float deltaX = Mathf.Abs(delta.x);
            float deltaY = Mathf.Abs(delta.y);
            if (deltaX >= 1f || deltaY >= 1f)
            {
                actionManager.Suppress(TriggerType.Select, TriggerType.Tap, TriggerType.TapOnSelected);
            }
        }

        /// <summary>
        /// Creates the controller that UpdateValueSets reads animation names from.
        /// </summary>
        protected void Awake()
        {
            animationController = new AnimationController(this.gameObject);
        }
    }
}
