// Stand-in for DOTween's UI module (DOTweenModuleUI).
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(
                () => target.anchoredPosition,
                value => target.anchoredPosition = snapping ? ValueMath.Round(value) : value,
                endValue, duration, ValueMath.vector2) { target = target };
        }
    }
}
