// Stand-in for DOTween's TweenSettingsExtensions (setting a tween up).
namespace DG.Tweening
{
    /// <summary>
    /// Settings on a null or killed tween do nothing.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.Add(s.duration, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s?.Add(atPosition, t);
            return s;
        }

        /// <summary>Replaces the callback (the public field onComplete can be added to instead).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return t.SetAutoKill(true);
        }

        /// <summary>With false the completed tween stays alive until killed.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        /// <summary>Waited once, before the first loop.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.delay = delay < 0f ? 0f : delay;
            }
            return t;
        }

        /// <summary>Ease.Linear is linear; anything else is DOTween's default OutQuad.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.linearEase = ease == Ease.Linear;
            }
            return t;
        }

        /// <summary>-1 loops forever; Incremental adds the change again on every loop.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.isActive && !t.startupDone)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The end value becomes an offset from the start value; sequences ignore it.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && t.isActive && !t.startupDone && !(t is Sequence))
            {
                t.isRelative = true;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.target = target;
            }
            return t;
        }

        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            if (t != null && t.isActive)
            {
                t.updateType = updateType;
            }
            return t;
        }
    }
}
