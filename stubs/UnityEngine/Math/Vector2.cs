// Stand-in for Unity's Vector2 struct.
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// * between two Vector2 is component-wise; Vector3 converts both ways (z dropped / z = 0).
    /// [DataContract] keeps Json.NET to x, y (the shape the story JSON uses).
    /// </summary>
    [Serializable, DataContract]
    public struct Vector2
    {
        private const float kEpsilon = 0.00001f;

        [DataMember(Order = 0)] public float x;
        [DataMember(Order = 1)] public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        /// <summary>Unit vector, or zero when the length is not above 1e-5.</summary>
        public Vector2 normalized
        {
            get
            {
                float mag = magnitude;
                return mag > kEpsilon ? new Vector2(x / mag, y / mag) : zero;
            }
        }

        /// <summary>Stands for Unity's Vector2 * float and float * Vector2 (operators cannot be internal).</summary>
        internal static Vector2 Multiply(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        /// <summary>Stands for Unity's Vector2 / float (operators cannot be internal).</summary>
        internal static Vector2 Divide(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);

        public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }
}
