// Stand-in for DOTween's ShortcutExtensions (Transform tweens).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Transform tweens; each targets its transform, so it dies quietly with it.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(
                () => target.localPosition,
                value => target.localPosition = snapping ? ValueMath.Round(value) : value,
                endValue, duration, ValueMath.vector3) { target = target };
        }

        /// <summary>
        /// Tweens the local euler angles from localEulerAngles; not relative, each axis turns the
        /// short way (RotateMode.Fast).
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new ValueTweener<Vector3>(
                () => target.localEulerAngles,
                value => target.localRotation = Quaternion.Euler(value),
                endValue, duration, ValueMath.vector3)
            {
                target = target,
                changeOf = ValueMath.ShortestEulerChange
            };
        }

        /// <summary>
        /// Turns the transform (world rotation) to face the world point towards, the short way per
        /// axis; the end rotation is worked out when the tween starts.
        /// </summary>
        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration, AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            Vector3 upwards = up ?? Vector3.up;
            return new ValueTweener<Vector3>(
                () => target.rotation.eulerAngles,
                value => target.rotation = Quaternion.Euler(value),
                towards, duration, ValueMath.vector3)
            {
                target = target,
                changeOf = (start, point) => ValueMath.ShortestEulerChange(
                    start, Quaternion.LookRotation(point - target.position, upwards).eulerAngles)
            };
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(
                () => target.localScale,
                value => target.localScale = value,
                endValue, duration, ValueMath.vector3) { target = target };
        }
    }
}
