// Stand-in for Unity's Rect struct.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        /// <summary>
        /// Unlike Unity, x and y are internal, and all four are read-only.
        /// </summary>
        internal float x => m_XMin;
        internal float y => m_YMin;
        public float width => m_Width;
        public float height => m_Height;
        public Vector2 size => new Vector2(m_Width, m_Height);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
        }
    }
}
