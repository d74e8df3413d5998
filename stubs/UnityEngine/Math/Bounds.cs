// Stand-in for Unity's Bounds struct.
using System;

namespace UnityEngine
{
    /// <summary>Axis-aligned box kept as centre and extents (half the size), as Unity.</summary>
    [Serializable]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        /// <summary>
        /// These setters are internal here, while Unity's center, extents and size setters, min,
        /// max and SetMinMax are all public.
        /// </summary>
        public Vector3 center
        {
            get => m_Center;
            internal set => m_Center = value;
        }

        public Vector3 extents
        {
            get => m_Extents;
            internal set => m_Extents = value;
        }

        public Vector3 size
        {
            get => m_Extents * 2f;
            internal set => m_Extents = value * 0.5f;
        }

        internal Vector3 min => m_Center - m_Extents;

        internal Vector3 max => m_Center + m_Extents;

        internal void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }

        /// <summary>Grows the box so it contains point.</summary>
        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        public override string ToString() => $"Center: {m_Center}, Extents: {m_Extents}";
    }
}
