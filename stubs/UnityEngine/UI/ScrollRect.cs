// Stand-in for UnityEngine.UI.ScrollRect, as the start screen's story list uses it: a drag moves the content, and on release content pulled past its top comes back to it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IDragHandler, IPointerUpHandler
    {
        public RectTransform content;

        public void OnDrag(PointerEventData eventData)
        {
            content.anchoredPosition += new Vector2(0f, eventData.delta.y);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (content.anchoredPosition.y < 0f)
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
        }
    }
}
