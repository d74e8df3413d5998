// Stand-in for Unity's Color32 struct.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color32
    {
        /// <summary>
        /// Internal here, while Unity's channel fields are public.
        /// </summary>
        internal byte r;
        internal byte g;
        internal byte b;
        internal byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }
}
