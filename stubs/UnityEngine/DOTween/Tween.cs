// Stand-in for DOTween's Tween base class (timing, loops, delay, completion).
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tweener or a sequence. This class keeps the timing: delay, loops and their position,
    /// play state and completion. Subclasses read their start values once (Startup) and place
    /// their target for a position inside a loop (Apply).
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal object target;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool autoKill = true;
        internal bool isRelative;
        internal bool linearEase;
        internal float delay;
        internal float elapsedDelay;
        /// <summary>Length of one loop in seconds.</summary>
        internal float duration;
        /// <summary>Number of loops; negative means endless.</summary>
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;

        internal bool isActive = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        /// <summary>Position inside the current loop, 0..duration.</summary>
        internal float position;
        internal int completedLoops;
        internal int createdFrame;
        /// <summary>Set once the tween is nested: from then on only that sequence moves it.</summary>
        internal Sequence sequenceParent;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        /// <summary>Reads start values; runs once, when the tween first moves.</summary>
        internal abstract void Startup();

        /// <summary>Places the target for a position inside the given loop.</summary>
        internal abstract void Apply(float loopPosition, int loopIndex);

        internal int finiteLoops => loops < 1 ? 1 : loops;

        /// <summary>Delay plus every loop: the room the tween takes inside a sequence.</summary>
        internal float fullDuration => delay + duration * finiteLoops;

        internal bool isTargetGone => target is UnityEngine.Object o && UnityEngine.Object.IsNull(o);

        /// <summary>Eased progress 0..1 inside a loop; Yoyo runs odd loops backwards.</summary>
        internal float Progress(float loopPosition, int loopIndex)
        {
            float t = duration > 0f ? Mathf.Clamp01(loopPosition / duration) : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            // OutQuad is DOTween's default ease.
            return linearEase ? t : 1f - (1f - t) * (1f - t);
        }

        /// <summary>
        /// Moves a playing top-level tween on by deltaTime: first its delay, then its loops.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (elapsedDelay < delay)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!startupDone)
            {
                Startup();
            }
            float newPosition = position + deltaTime;
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            int loop = completedLoops;
            if (newPosition >= duration)
            {
                int passed = (int)(newPosition / duration);
                if (loops >= 0 && loop + passed >= finiteLoops)
                {
                    Finish();
                    return;
                }
                // Close the loop being left, then go on in the new one.
                Apply(duration, loop);
                loop += passed;
                newPosition = Mathf.Clamp(newPosition - passed * duration, 0f, duration);
            }
            completedLoops = loop;
            position = newPosition;
            Apply(position, completedLoops);
        }

        /// <summary>
        /// Puts the tween at the end of its last loop, raises onComplete and, with auto-kill,
        /// kills it.
        /// </summary>
        internal void Finish()
        {
            elapsedDelay = delay;
            completedLoops = finiteLoops - 1;
            position = duration;
            Apply(duration, completedLoops);
            isComplete = true;
            isPlaying = false;
            Fire(onComplete);
            if (autoKill && isActive)
            {
                TweenManager.Kill(this);
            }
        }

        /// <summary>What TweenExtensions.Complete does; endless and nested tweens ignore it.</summary>
        internal void CompleteNow()
        {
            if (!isActive || sequenceParent != null || isComplete || loops < 0)
            {
                return;
            }
            if (isTargetGone)
            {
                TweenManager.Kill(this);
                return;
            }
            if (!startupDone)
            {
                Startup();
            }
            Finish();
        }

        /// <summary>
        /// Places a nested tween at a time counted from its insertion point in the sequence.
        /// </summary>
        internal void GotoNested(float time)
        {
            if (isTargetGone || time < delay)
            {
                return;
            }
            if (!startupDone)
            {
                Startup();
            }
            float active = time - delay;
            if (duration <= 0f || active >= duration * finiteLoops)
            {
                completedLoops = finiteLoops - 1;
                position = duration;
                Apply(duration, completedLoops);
                if (!isComplete)
                {
                    isComplete = true;
                    Fire(onComplete);
                }
                return;
            }
            int loop = (int)(active / duration);
            completedLoops = loop;
            position = Mathf.Clamp(active - loop * duration, 0f, duration);
            Apply(position, loop);
        }

        /// <summary>Puts a nested tween that already moved back to its start.</summary>
        internal void RewindNested()
        {
            if (startupDone && !isTargetGone)
            {
                Apply(0f, 0);
            }
            isComplete = false;
            position = 0f;
            completedLoops = 0;
        }

        /// <summary>
        /// Runs a callback; an exception in it is printed and does not stop the tweens.
        /// </summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
