// Stand-in for Unity's Mathf static class.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = PI * 2f / 360f;
        /// <summary>
        /// PI, Rad2Deg and Epsilon are internal in this stub, while Unity makes them public.
        /// </summary>
        internal const float PI = (float)Math.PI;
        internal const float Rad2Deg = 1f / Deg2Rad;
        internal const float Epsilon = float.Epsilon;

        public static float Abs(float f) => Math.Abs(f);

        /// <summary>Unity's tolerance: relative 1e-6, at least 8 * Epsilon.</summary>
        public static bool Approximately(float a, float b)
        {
            return Abs(b - a) < Max(0.000001f * Max(Abs(a), Abs(b)), Epsilon * 8);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        public static float InverseLerp(float a, float b, float value)
        {
            return a != b ? Clamp01((value - a) / (b - a)) : 0f;
        }

        public static float Max(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }
            float m = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > m)
                {
                    m = values[i];
                }
            }
            return m;
        }

        /// <summary>Banker's rounding, as Unity (Math.Round): 2.5 gives 2.</summary>
        public static float Round(float f) => (float)Math.Round(f);

        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Tan(float f) => (float)Math.Tan(f);

        /// <summary>
        /// Max, Min and Sqrt with two or one arguments are internal here but public in Unity.
        /// </summary>
        internal static float Max(float a, float b) => a > b ? a : b;

        internal static float Min(float a, float b) => a < b ? a : b;

        internal static float Sqrt(float f) => (float)Math.Sqrt(f);

        /// <summary>Wraps t into [0, length).</summary>
        internal static float Repeat(float t, float length)
        {
            return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
        }

        /// <summary>Shortest signed difference between two angles in degrees, in [-180, 180].</summary>
        internal static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return delta;
        }
    }
}
