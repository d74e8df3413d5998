/*
 * A canvas element that keeps its own logical scale apart from the transform and multiplies it by
 * a subclass-defined scaleRatio when applying it. Size, margin, anchor and pivot changes go to the
 * RectTransform, and a BoxCollider is resized to match the rectangle. Size changes and DoUpdate
 * keep the collider in step, and OnValidate reapplies scale and collider in the editor. Subclasses
 * override scaleRatio, sizeZRatio, boundSize and SetRendering, and can use SetMaterial to change
 * how a Graphic is depth-tested.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.Object
{
    public class WorldSpace2DObject : MonoObject
    {
        [SerializeField] RectTransform m_rectTransform;
        /// <summary>
        /// Logical scale before scaleRatio; the setter writes transform.localScale as this value
        /// times scaleRatio.
        /// </summary>
        [SerializeField] Vector3 m_localScale = Vector3.one;
        [SerializeField] CanvasGroup canvasGroup;

        BoxCollider m_boxCollider;

        protected virtual float scaleRatio => 1.0f;
        protected virtual float sizeZRatio => 0.2f;

        // component
        public RectTransform rectTransform => m_rectTransform;

        public Vector3 localScale
        {
            get { return m_localScale; }
            set
            {
                m_localScale = value;
                transform.localScale = m_localScale * scaleRatio;
            }
        }

        public Vector2 sizeDelta
        {
            get
            {
                var sizeDelta = rectTransform.sizeDelta;
                // A zero component falls back to the rect's computed width or height.
                if (Mathf.Approximately(sizeDelta.x, 0.0f))
                    sizeDelta.x = rectTransform.rect.width;
                if (Mathf.Approximately(sizeDelta.y, 0.0f))
                    sizeDelta.y = rectTransform.rect.height;
                return sizeDelta;
            }
            set
            {
                rectTransform.sizeDelta = value;
                UpdateCollider(value);
            }
        }

        public virtual Vector3 boundSize => sizeDelta;

        public TransformMargin transformMargin
        {
            get
            {
                var offsetMin = rectTransform.offsetMin;
                var offsetMax = rectTransform.offsetMax;
                // offsetMax is negated so that right and top are inward distances like left and
                // bottom; offsetMax (-10, -20) gives right 10 and top 20.
                return new TransformMargin(
                    offsetMin.x,
                    offsetMin.y,
                    -offsetMax.x,
                    -offsetMax.y);
            }
            set
            {
                rectTransform.offsetMin = new Vector2(value.left, value.bottom);
                rectTransform.offsetMax = new Vector2(-value.right, -value.top);
            }
        }

        public BoxCollider boxCollider
        {
            get
            {
                if (!m_boxCollider)
                    m_boxCollider = GetComponent<BoxCollider>();
                return m_boxCollider;
            }
        }

        protected void OnValidate()
        {
            transform.localScale = m_localScale * scaleRatio;
            UpdateCollider(sizeDelta);
        }

        public void UpdateLocalScale()
        {
            // Reverses the localScale setter: it reads a transform scale changed elsewhere and
            // divides out scaleRatio so the logical scale matches it.
            m_localScale = transform.localScale / scaleRatio;
        }

        public void SetAnchors(TransformAlignment value)
        {
            (rectTransform.anchorMin, rectTransform.anchorMax) = value.ToAnchors();
        }

        public void SetPivot(TransformAlignment value)
        {
            rectTransform.pivot = value.ToPivot();
        }

        public void SetVisibility(bool value)
        {
            if (canvasGroup)
            {
                // Hides the element through alpha and turns off interaction and raycasts while the
                // GameObject stays active.
                canvasGroup.alpha = value ? 1.0f : 0.0f;
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
            
            if (boxCollider)
            {
                boxCollider.enabled = value;
            }
        }

        public virtual void SetRendering(bool isWorldspace)
        {
        }

        public override void DoUpdate()
        {
            base.DoUpdate();

            if (boxCollider)
            {
                var boxSize = boxCollider.size;
                var boundSize = this.boundSize;
                // Only x and y are compared, because the collider depth comes from sizeZRatio, not
                // from the bounds.
                if (!Mathf.Approximately(boxSize.x, boundSize.x)
                 || !Mathf.Approximately(boxSize.y, boundSize.y))
                {
                    UpdateCollider();
                }
            }
        }

        public virtual void UpdateCollider()
        {
            UpdateCollider(boundSize);
        }

        void UpdateCollider(Vector2 size)
        {
            if (!boxCollider) return;

            // Depth is sizeZRatio/scaleRatio in local units, so after the transform's scaleRatio
            // factor it equals sizeZRatio times the logical z scale; for TextObject that is
            // 0.23/0.023 = 10 locally.
            boxCollider.size = new Vector3(size.x, size.y, sizeZRatio / scaleRatio);
            var centerOffset = rectTransform.pivot.ToCenterPivot();
            // The center is derived from the pivot and scaled by the box size, so the box sits
            // over the rect rather than around the pivot.
            boxCollider.center = centerOffset * boxCollider.size;
        }

        protected void SetMaterial(Graphic graphic, bool isWorldSpace)
        {
            // LessEqual depth-tests the graphic against the scene in world space; Always draws it
            // over everything as an overlay.
            var comp = isWorldSpace ?
                UnityEngine.Rendering.CompareFunction.LessEqual :
                UnityEngine.Rendering.CompareFunction.Always;
            // Works on a copy of the material the graphic currently renders with, so the shared
            // material is left unchanged.
            var material = new Material(graphic.materialForRendering);
            material.SetInt("unity_GUIZTestMode", (int)comp);
            graphic.material = material;
        }
    }
}
