// Stand-in for DOTween's Sequence class (tweens placed on one timeline).
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Nested tweens sit at a time on the sequence's timeline and are moved by the sequence only.
    /// A sequence's ease is Linear unless SetEase says otherwise; its length is the latest end
    /// of a nested tween (that tween's delay and loops included).
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> insertTimes = new List<float>();
        private float lastTime;
        private int lastLoop;

        internal Sequence()
        {
            linearEase = true;
        }

        /// <summary>
        /// Nests a tween at a time. Ignored once the sequence has started, or for a tween that is
        /// killed, already nested, or this sequence.
        /// </summary>
        internal void Add(float atPosition, Tween tween)
        {
            if (tween == null || tween == this || !isActive || startupDone || !tween.isActive || tween.sequenceParent != null)
            {
                return;
            }
            TweenManager.Remove(tween);
            tween.sequenceParent = this;
            tween.isPlaying = false;
            // Endless loops cannot be nested; they run once.
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            if (atPosition < 0f)
            {
                atPosition = 0f;
            }
            children.Add(tween);
            insertTimes.Add(atPosition);
            float end = atPosition + tween.fullDuration;
            if (end > duration)
            {
                duration = end;
            }
        }

        internal void KillChildren()
        {
            foreach (Tween child in children)
            {
                child.isActive = false;
                child.isPlaying = false;
                if (child is Sequence sequence)
                {
                    sequence.KillChildren();
                }
            }
        }

        internal override void Startup()
        {
            startupDone = true;
            lastTime = 0f;
            lastLoop = 0;
        }

        internal override void Apply(float loopPosition, int loopIndex)
        {
            float time = Progress(loopPosition, loopIndex) * duration;
            if (loopIndex != lastLoop || time < lastTime)
            {
                // Going back (a new loop): nested tweens past that time return to their start,
                // the latest first.
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (insertTimes[i] + children[i].fullDuration > time)
                    {
                        children[i].RewindNested();
                    }
                }
            }
            for (int i = 0; i < children.Count; i++)
            {
                Tween child = children[i];
                if (child.isActive && !child.isComplete && time >= insertTimes[i])
                {
                    child.GotoNested(time - insertTimes[i]);
                }
            }
            lastTime = time;
            lastLoop = loopIndex;
        }
    }
}
