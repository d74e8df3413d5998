// Stand-in for Unity's Transform: the hierarchy and its local/world pose math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 m_LocalPosition = Vector3.zero;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;
        [NonSerialized]
        internal Transform m_parent;
        [NonSerialized]
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        internal void CopyPose(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        internal Vector3 rawLocalPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        /// <summary>
        /// Read-only in this stub, while in Unity assigning parent reparents the transform as
        /// SetParent(value) does.
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
        }

        public virtual Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? localPosition : m_parent.TransformPoint(localPosition); }
            set { localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        /// <summary>
        /// The setter is internal here, while Unity's rotation setter is public.
        /// </summary>
        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_LocalRotation : Quaternion.Multiply(m_parent.rotation, m_LocalRotation); }
            internal set { m_LocalRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Multiply(Quaternion.Inverse(m_parent.rotation), value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Scale in world space, ignoring the skew a rotated parent would add.
        /// </summary>
        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_LocalScale : Vector3.Scale(m_parent.lossyScale, m_LocalScale); }
        }

        /// <summary>
        /// In this stub forward, right and up have no setters, while Unity's setters turn the
        /// rotation so that axis points along the given vector.
        /// </summary>
        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, point) + localPosition;
            return ReferenceEquals(m_parent, null) ? local : m_parent.TransformPoint(local);
        }

        /// <summary>
        /// Internal here, while Unity's InverseTransformPoint is public.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = ReferenceEquals(m_parent, null) ? point : m_parent.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, m_LocalScale.x), Divide(unrotated.y, m_LocalScale.y), Divide(unrotated.z, m_LocalScale.z));
        }

        private static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_parent))
                return;
            for (Transform p = parent; !ReferenceEquals(p, null); p = p.m_parent)
            {
                if (ReferenceEquals(p, this))
                    return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            EngineLoop.ChangeActivation(m_gameObject, () =>
            {
                if (!ReferenceEquals(m_parent, null))
                    m_parent.children.Remove(this);
                m_parent = parent;
                if (!ReferenceEquals(parent, null))
                    parent.children.Add(this);
            });
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                position = worldPosition;
            }
        }

        /// <summary>
        /// A transform with no parent always gives 0 here, and SetSiblingIndex leaves it alone,
        /// while Unity orders root objects among the scene's roots.
        /// </summary>
        public int GetSiblingIndex()
        {
            return ReferenceEquals(m_parent, null) ? 0 : m_parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (ReferenceEquals(m_parent, null))
                return;
            List<Transform> siblings = m_parent.children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }
    }
}
