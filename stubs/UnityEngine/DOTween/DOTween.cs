// Stand-in for DOTween's static DOTween class.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Moves on the tweens set to UpdateType.Manual (by deltaTime).</summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            TweenManager.Update(true, deltaTime);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Tweens only the alpha; every step reads the current color and writes it back with the
        /// new alpha.
        /// </summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(
                () => getter().a,
                alpha =>
                {
                    Color color = getter();
                    color.a = alpha;
                    setter(color);
                },
                endValue, duration, ValueMath.single);
        }
    }
}
