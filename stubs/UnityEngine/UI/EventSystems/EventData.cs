// Stand-in for UnityEngine.EventSystems' BaseEventData and PointerEventData.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        internal readonly EventSystem eventSystem;

        internal BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// The object the drag was sent to (host-facing input keeps it between the drag steps).
        /// </summary>
        internal GameObject pointerDrag;

        internal PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>
        /// Current screen position of the pointer.
        /// </summary>
        internal Vector2 position { get; set; }

        /// <summary>
        /// Pointer movement since the last event.
        /// </summary>
        internal Vector2 delta { get; set; }
    }
}
