/*
 * Moves the control along its right axis at speed units per second, and on return slides it back
 * to origin at that speed, using the anchored position for 2D controls.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class MoveRightComponent : MoveComponent
    {
        protected override Vector3 GetDirection()
        {
            return control.transform.right * speed;
        }

        protected override void ReturnToOrigin()
        {
            isReturning = true;
            tweener?.Pause();
            if (Mathf.Approximately(speed, 0f))
            {
                control.transform.localPosition = origin;
                Complete();
            }
            else
            {
                Vector3 toOrigin;
                if (Is2DControl())
                {
                    // Casting to Vector2 compares only x and y, since anchored positions are 2D.
                    toOrigin = (Vector2)origin - w2DControl.rectTransform.anchoredPosition;
                }
                else
                {
                    toOrigin = origin - control.transform.localPosition;
                }

                // Zero speed is snapped above, so this divides by a non-zero speed: 4 units at
                // speed 2 give a 2 second return.
                var returnDuration = toOrigin.magnitude / speed;

                returnTweener = Is2DControl() ? (Tweener)w2DControl.rectTransform.DOAnchorPos(origin, returnDuration) : control.transform.DOLocalMove(origin, returnDuration);
                returnTweener.SetDelay(delay).SetUp(Ease.Linear).SetAutoKill();
                returnTweener.OnComplete(Complete);
            }
        }
    }
}
