// Stand-in for Unity's RectTransform: anchors, pivot and size resolved against the parent rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition = Vector2.zero;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, rawLocalPosition.z); }
            set
            {
                m_AnchoredPosition = new Vector2(value.x, value.y);
                rawLocalPosition = new Vector3(rawLocalPosition.x, rawLocalPosition.y, value.z);
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta = m_SizeDelta - offset;
                m_AnchoredPosition = m_AnchoredPosition + new Vector2(offset.x * (1f - m_Pivot.x), offset.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta = m_SizeDelta + offset;
                m_AnchoredPosition = m_AnchoredPosition + new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 Size()
        {
            Vector2 parentSize = ParentSize();
            return new Vector2((m_AnchorMax.x - m_AnchorMin.x) * parentSize.x + m_SizeDelta.x,
                (m_AnchorMax.y - m_AnchorMin.y) * parentSize.y + m_SizeDelta.y);
        }

        private Vector2 ParentSize()
        {
            // A parent that is not a RectTransform counts as size zero, so a root's rect is just
            // its sizeDelta, whereas in Unity a Canvas sets its root rect from the screen.
            return m_parent is RectTransform parentRect ? parentRect.Size() : Vector2.zero;
        }

        /// <summary>
        /// Where anchoredPosition is measured from, in the parent's local space: the anchors
        /// lerped by the pivot inside the parent rect.
        /// </summary>
        private Vector2 AnchorReference()
        {
            if (!(m_parent is RectTransform parentRect))
                return Vector2.zero;
            Rect parent = parentRect.rect;
            return new Vector2(parent.x + (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x) * parent.width,
                parent.y + (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y) * parent.height);
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = AnchorReference();
                return new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, rawLocalPosition.z);
            }
            set
            {
                Vector2 reference = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                rawLocalPosition = new Vector3(0f, 0f, value.z);
            }
        }
    }
}
