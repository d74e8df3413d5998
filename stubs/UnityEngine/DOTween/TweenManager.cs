// Stand-in for DOTween's internal tween manager: the list of live tweens and their two update paths.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Holds every live top-level tween. Normal tweens move once per frame in the engine loop's
    /// Tweens phase by Time.deltaTime; Manual ones only through DOTween.ManualUpdate. A tween
    /// first moves on the frame after the one that created it. A tween whose Unity target was
    /// destroyed is killed quietly when its turn comes.
    /// </summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.AddSystem(FramePhase.Tweens, () => Update(false, Time.deltaTime));
            EngineLoop.Resetting += Clear;
        }

        internal static void Add(Tween tween)
        {
            tween.createdFrame = EngineLoop.frameCount;
            s_tweens.Add(tween);
        }

        /// <summary>Takes a tween off the update list (it was nested in a sequence).</summary>
        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        internal static void Kill(Tween tween)
        {
            if (!tween.isActive)
            {
                return;
            }
            tween.isActive = false;
            tween.isPlaying = false;
            if (tween is Sequence sequence)
            {
                sequence.KillChildren();
            }
            s_tweens.Remove(tween);
        }

        /// <summary>Moves on the playing tweens of one update path.</summary>
        internal static void Update(bool manual, float deltaTime)
        {
            int frame = EngineLoop.frameCount;
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (!tween.isActive || !tween.isPlaying || tween.sequenceParent != null)
                {
                    continue;
                }
                if ((tween.updateType == UpdateType.Manual) != manual || tween.createdFrame == frame)
                {
                    continue;
                }
                if (tween.isTargetGone)
                {
                    Kill(tween);
                    continue;
                }
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a failing getter or setter kills only its tween.
                    Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    Kill(tween);
                }
            }
        }

        private static void Clear()
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                Kill(tween);
            }
            s_tweens.Clear();
        }
    }
}
