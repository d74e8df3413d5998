/*
 * Moves the control along its own forward axis at speed units per second, and returns it to origin
 * at the same speed.
 */
using UnityEngine;
using DG.Tweening;
using Newtonsoft.Json;
using WelviDor.ControlSystem;

namespace WelviDor.ActionSystem.Component
{
    [System.Serializable]
    public class MoveForwardComponent : MoveComponent
    {
        protected override Vector3 GetDirection()
        {
            return control.transform.forward * speed;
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
                var toOrigin = origin - control.transform.localPosition;

                // The return takes distance over speed, so 6 units at speed 2 take 3 seconds; zero
                // speed is handled above by snapping back at once.
                var returnDuration = toOrigin.magnitude / speed;

                returnTweener = control.transform.DOLocalMove(origin, returnDuration).SetDelay(delay).SetUp(Ease.Linear).SetAutoKill();

                returnTweener.OnComplete(Complete);
            }
        }
    }
}
