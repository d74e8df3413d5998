using System;
using UnityEngine;
using DG.Tweening;

namespace WelviDor.ActionSystem.Component
{
    /// <summary>
    /// RectTransform의 anchoredPosition가 이동속도로 이동하는 모델
    /// </summary>
    [Serializable]
    public class MoveUpComponent : MoveComponent
    {
        protected override Vector3 GetDirection()
        {
            return control.transform.up * speed;
        }

        protected override void ReturnToOrigin()
        {
            isReturning = true;
            tweener?.Pause();

            // A zero speed would make duration divide by zero, so the object snaps back to its
            // origin and completes at once.
            if (Mathf.Approximately(speed, 0))
            {
                control.transform.localPosition = origin;
                Complete();
                return;
            }

            // The duration is the distance to origin divided by speed; for example, a distance of
            // 10 at speed 5 gives 2 seconds.
            float distance = Is2DControl() ? ((Vector2)origin - w2DControl.rectTransform.anchoredPosition).magnitude : (origin - control.transform.localPosition).magnitude;
            float returnDuration = distance / speed;
            returnTweener = Is2DControl() ? w2DControl.rectTransform.DOAnchorPos(origin, returnDuration, false) :
                control.transform.DOLocalMove(origin, returnDuration, false);
            returnTweener.SetDelay(delay).SetUp(Ease.Linear, false).SetAutoKill(true).OnComplete(Complete);
        }
    }
}
