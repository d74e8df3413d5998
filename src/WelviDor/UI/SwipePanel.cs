/*
 * Panel that snaps between minPosition and maxPosition after a drag. On finger down it kills any
 * running tween and records the anchored position. On finger up it compares the current position
 * with that record along the chosen axis. It tweens to maxPosition if the position grew, or to
 * minPosition if it shrank. Listeners are attached only while enabled, and only for assigned Lean
 * components.
 */
using DG.Tweening;
using Lean.Touch;
using UnityEngine;
using UnityEngine.Events;

namespace WelviDor.UI
{
    public class SwipePanel : Panel
    {
        [SerializeField] private bool horizontal = true;
        [SerializeField] private Vector2 maxPosition;
        [SerializeField] private Vector2 minPosition;
        [SerializeField] private LeanFingerDown leanFingerDown;
        [SerializeField] private LeanFingerUp leanFingerUp;

        [SerializeField] private Ease ease = Ease.Linear;
        [SerializeField] private float duration = 1f;

        private Vector2 startPosition;

        private Tweener tweener;
        

        public void ResetPosition()
        {
            rectTransform.anchoredPosition = minPosition;
        }
        
        protected void OnEnable()
        {
            if (leanFingerDown) leanFingerDown.OnDown.AddListener(OnFingerDown);
            if (leanFingerUp) leanFingerUp.OnUp.AddListener(OnFingerUp);
        }

        protected void OnDisable()
        {
            if (leanFingerDown) leanFingerDown.OnDown.RemoveListener(OnFingerDown);
            if (leanFingerUp) leanFingerUp.OnUp.RemoveListener(OnFingerUp);
        }

        private void OnFingerDown(LeanFinger finger)
        {
            if(tweener != null) tweener.Kill();
            startPosition = rectTransform.anchoredPosition;
        }

        private void OnFingerUp(LeanFinger finger)
        {
            // Only the sign on the chosen axis is used. For example, start (0,0) and current
            // (30,5) give about (-0.99,-0.16), so direction is 1 and the panel tweens to
            // maxPosition.
            Vector2 delta = (startPosition - rectTransform.anchoredPosition).normalized;
            int direction = 0;

            if (horizontal)
            {
                direction = delta.x < 0 ? 1 : (delta.x > 0 ? -1 : 0);
            }
            else
            {
                direction = delta.y < 0 ? 1 : (delta.y > 0 ? -1 : 0);
            }

            // No movement on the chosen axis leaves the panel where the finger was released.
            if (direction == 0) return;

            Vector2 targetPosition = direction < 0 ? minPosition : maxPosition;

            tweener = rectTransform.DOAnchorPos(targetPosition, duration).SetEase(ease);
        }
    }
}
