// Stand-in for DOTween's TweenExtensions (controlling a tween).
namespace DG.Tweening
{
    /// <summary>
    /// Calls on a null, killed or nested tween do nothing (quietly).
    /// </summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// Jumps to the end, raises onComplete, and kills the tween when auto-kill is on. Endless
        /// tweens ignore it.
        /// </summary>
        public static void Complete(this Tween t)
        {
            t?.CompleteNow();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.isActive || t.sequenceParent != null)
            {
                return;
            }
            if (complete)
            {
                t.CompleteNow();
            }
            TweenManager.Kill(t);
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && t.sequenceParent == null)
            {
                t.isPlaying = false;
            }
            return t;
        }

        /// <summary>A completed tween stays where it is.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && t.sequenceParent == null && !t.isComplete)
            {
                t.isPlaying = true;
            }
            return t;
        }
    }
}
