// Stand-in for the UnityEngine.EventSystems handler interfaces the game implements.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// These do not extend IEventSystemHandler, as Unity's handler interfaces do.
    /// </summary>
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
