/*
 * Shows a pull-to-refresh indicator for a dragged list. During a drag, a progress image fills in
 * proportion to how far the target is below from, relative to the gap between from and to, and it
 * changes color once full. Every frame, the target is pinned to the constraint's y plus from and
 * offset, and a reached pull fires onRefresh once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelviDor.UI
{
    public class PullToRefresh: UIBehaviour, IDragHandler, IBeginDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private RectTransform target;
        [SerializeField]
        private RectTransform constraint;
        [SerializeField]
        private float from;
        [SerializeField]
        private float to;
        [SerializeField]
        private float offset;
        [SerializeField]
        private Image progressImage;
        [SerializeField]
        private Color pullingColor;
        [SerializeField]
        private Color reachedColor;
        [SerializeField]
        private UnityEvent onRefresh = new UnityEvent();
        private bool canRefresh = false;
        private float distance = 0;
        private bool isReached = false;

        public void OnDrag(PointerEventData eventData)
        {
            if (target.anchoredPosition.y > from)
                return;

            // Example: from 0 and to -120 give a distance of 120; a target at -60 fills 0.5 with
            // pullingColor, and a target at -150 fills 1.25 and counts as reached.
            float relative = Mathf.Abs(target.anchoredPosition.y - from);
            float fillAmount = Mathf.Clamp(relative / distance, 0, 2);
            progressImage.fillAmount = fillAmount;
            isReached = fillAmount >= 1;
            progressImage.color = isReached ? reachedColor : pullingColor;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            distance = Mathf.Abs(from - to);
            isReached = false;
            canRefresh = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // isReached stays set after release, so the refresh can fire in a later Update.
            if (!isReached)
                return;
            canRefresh = false;
            isReached = true;
        }

        private void MoveTarget()
        {
            Vector2 position = target.anchoredPosition;
            position.y = Mathf.Round(constraint.anchoredPosition.y + from + offset);
            target.anchoredPosition = position;
        }

        private void TryInvokeOnRefresh()
        {
            if (!isReached)
                return;

            // MoveTarget has just run, so with whole-number from and offset this is the
            // constraint's y rounded: with from 10 and offset 5, a constraint y of -0.4 puts the
            // target at 15 and gives 0, which fires, while -0.6 gives 14 and -1, which waits.
            int position = Mathf.RoundToInt(target.anchoredPosition.y - from - offset);
            if (position < 0)
                return;

            onRefresh.Invoke();
            // Cleared so that one pull fires onRefresh only once.
            isReached = false;
        }

        private void Update()
        {
            MoveTarget();
            TryInvokeOnRefresh();
        }
    }
}
