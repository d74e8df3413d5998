// Stand-in for DOTween's value plug-ins: the arithmetic a tweener needs for each value type.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class ValueMath<T>
    {
        internal delegate T Combine(T a, T b);
        internal delegate T Scale(T a, float factor);

        internal readonly Combine add;
        internal readonly Combine subtract;
        internal readonly Scale scale;

        internal ValueMath(Combine add, Combine subtract, Scale scale)
        {
            this.add = add;
            this.subtract = subtract;
            this.scale = scale;
        }
    }

    internal static class ValueMath
    {
        internal static readonly ValueMath<float> single =
            new ValueMath<float>((a, b) => a + b, (a, b) => a - b, (a, f) => a * f);

        internal static readonly ValueMath<Vector2> vector2 =
            new ValueMath<Vector2>((a, b) => a + b, (a, b) => a - b, (a, f) => new Vector2(a.x * f, a.y * f));

        internal static readonly ValueMath<Vector3> vector3 =
            new ValueMath<Vector3>((a, b) => a + b, (a, b) => a - b, (a, f) => a * f);

        /// <summary>Per-axis change from start to end angles the short way, within [-180, 180] (a half turn keeps its sign).</summary>
        internal static Vector3 ShortestEulerChange(Vector3 start, Vector3 end)
        {
            return new Vector3(ShortestAngle(end.x - start.x), ShortestAngle(end.y - start.y), ShortestAngle(end.z - start.z));
        }

        private static float ShortestAngle(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }

        internal static Vector2 Round(Vector2 v)
        {
            return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
        }

        internal static Vector3 Round(Vector3 v)
        {
            return new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z));
        }
    }
}
