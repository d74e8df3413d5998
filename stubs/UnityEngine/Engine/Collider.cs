// Stand-in for Unity's Collider and BoxCollider: no physics, only the shape and its world bounds.
namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_Enabled = true;
        private bool m_IsTrigger;

        public bool enabled
        {
            internal get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            internal get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>
        /// World-space AABB of the shape. As in Unity, an empty box at the origin when the collider
        /// is disabled or its GameObject inactive.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                if (!m_Enabled || m_destroyed || !gameObject.activeInHierarchy)
                    return new Bounds(Vector3.zero, Vector3.zero);
                GetLocalBox(out Vector3 center, out Vector3 size);
                return WorldBox(transform, center, size);
            }
        }

        /// <summary>The shape as a box in the transform's local space.</summary>
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.zero;
        }

        /// <summary>World AABB of a local box: its 8 corners through TransformPoint.</summary>
        internal static Bounds WorldBox(Transform transform, Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            Bounds result = new Bounds(transform.TransformPoint(center + new Vector3(-e.x, -e.y, -e.z)), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z);
                result.Encapsulate(transform.TransformPoint(center + corner));
            }
            return result;
        }
    }

    public class BoxCollider : Collider
    {
        private Vector3 m_Center = Vector3.zero;
        private Vector3 m_Size = Vector3.one;

        /// <summary>Centre of the box in the transform's local space.</summary>
        public Vector3 center
        {
            internal get { return m_Center; }
            set { m_Center = value; }
        }

        /// <summary>Size of the box in the transform's local space.</summary>
        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = m_Center;
            size = m_Size;
        }
    }
}
