// Stand-in for DOTween's Tweener class (a tween of one value through a getter and a setter).
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }

        /// <summary>
        /// Sets a new end value (absolute: a SetRelative given before is dropped) and, when
        /// newDuration is above 0, a new loop length. A tween that already started is rewound to
        /// its start, loops counted again from the first, its play state kept; snapStartValue makes
        /// the current value the new start. A value of another type than the tween's, or a nested
        /// or killed tween, is ignored.
        /// </summary>
        public Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            if (isActive && sequenceParent == null)
            {
                ChangeEnd(newEndValue, newDuration, snapStartValue);
            }
            return this;
        }

        internal abstract void ChangeEnd(object newEndValue, float newDuration, bool snapStartValue);
    }

    /// <summary>
    /// The tweener of one value of type T. The change from start to end is the end minus the
    /// start, unless changeOf says otherwise (rotations take the short way per axis, look-at
    /// turns a point into angles); relative tweens add the given value to the start.
    /// </summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly ValueMath<T> math;
        private T endValue;
        private T startValue;
        private T changeValue;

        /// <summary>(start, given end value) to change; null means end minus start.</summary>
        internal Func<T, T, T> changeOf;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueMath<T> math)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.math = math;
        }

        internal override void Startup()
        {
            startupDone = true;
            startValue = getter();
            ComputeChange();
        }

        private void ComputeChange()
        {
            if (isRelative)
            {
                changeValue = endValue;
            }
            else if (changeOf != null)
            {
                changeValue = changeOf(startValue, endValue);
            }
            else
            {
                changeValue = math.subtract(endValue, startValue);
            }
        }

        internal override void Apply(float loopPosition, int loopIndex)
        {
            if (isTargetGone)
            {
                return;
            }
            float amount = Progress(loopPosition, loopIndex);
            // Incremental loops carry on from where the previous loop ended.
            if (loopType == LoopType.Incremental)
            {
                amount += loopIndex;
            }
            setter(math.add(startValue, math.scale(changeValue, amount)));
        }

        internal override void ChangeEnd(object newEndValue, float newDuration, bool snapStartValue)
        {
            if (!(newEndValue is T value))
            {
                return;
            }
            endValue = value;
            isRelative = false;
            if (newDuration > 0f)
            {
                duration = newDuration;
            }
            if (!startupDone)
            {
                return;
            }
            if (snapStartValue)
            {
                startValue = getter();
            }
            ComputeChange();
            elapsedDelay = delay;
            completedLoops = 0;
            position = 0f;
            isComplete = false;
            Apply(0f, 0);
        }
    }
}
