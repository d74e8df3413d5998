// Stand-in for Unity's UI input module (StandaloneInputModule), host-facing: a user's click, value change and drag on UI objects.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Host-facing: what the player calls for a user's finger on the UI. A pointer reaches an
    /// object only when it is active in the hierarchy and no enabled CanvasGroup on it or above
    /// it has blocksRaycasts off. Events bubble to the nearest ancestor that handles them, and a
    /// press first clears a selection it does not touch, as in Unity.
    /// </summary>
    public static class UserInput
    {
        /// <summary>
        /// A tap on the object: the Selectable on it (or on its nearest ancestor with one) is
        /// selected through EventSystem.current when there is one, then pressed: a Button invokes
        /// onClick, a Toggle flips isOn. Returns false, doing nothing more, when the object cannot
        /// be reached or the Selectable is not interactable (Selectable.IsInteractable).
        /// </summary>
        public static bool Click(GameObject target)
        {
            Selectable selectable = PointerDown(target);
            if (selectable == null)
                return false;
            selectable.Press();
            return true;
        }

        /// <summary>
        /// A user's change of a control, given as text: a Slider takes a number (invariant culture),
        /// a TMP_Dropdown an option index or an option text, a TMP_InputField the typed text, a
        /// Toggle "true"/"false". The control is reached and selected as in Click; returns false
        /// when it cannot be used or the text does not fit it.
        /// </summary>
        public static bool SetValue(GameObject target, string value)
        {
            Selectable selectable = PointerDown(target);
            return selectable != null && selectable.SetValueAsUser(value);
        }

        /// <summary>
        /// A finger goes down on the object at a screen position and starts dragging: clears a
        /// selection it does not touch, then sends OnBeginDrag. Returns the pointer to pass to Drag
        /// and EndDrag, or null when the object cannot be reached.
        /// </summary>
        public static PointerEventData BeginDrag(GameObject target, Vector2 position)
        {
            if (!EventDispatch.CanReceivePointer(target))
                return null;
            ClearSelectionNotTouching(target);
            var eventData = new PointerEventData(EventSystem.current)
            {
                position = position,
                delta = Vector2.zero,
                pointerDrag = target
            };
            EventDispatch.Execute<IBeginDragHandler>(EventDispatch.GetEventHandler<IBeginDragHandler>(target), h => h.OnBeginDrag(eventData));
            return eventData;
        }

        /// <summary>
        /// The finger moves by delta (screen units): position and delta are updated and OnDrag sent.
        /// </summary>
        public static void Drag(PointerEventData eventData, Vector2 delta)
        {
            if (eventData == null)
                return;
            eventData.delta = delta;
            eventData.position += delta;
            EventDispatch.Execute<IDragHandler>(EventDispatch.GetEventHandler<IDragHandler>(eventData.pointerDrag), h => h.OnDrag(eventData));
        }

        /// <summary>
        /// The finger is lifted: OnPointerUp is sent.
        /// </summary>
        public static void EndDrag(PointerEventData eventData)
        {
            if (eventData == null)
                return;
            eventData.delta = Vector2.zero;
            EventDispatch.Execute<IPointerUpHandler>(EventDispatch.GetEventHandler<IPointerUpHandler>(eventData.pointerDrag), h => h.OnPointerUp(eventData));
        }

        /// <summary>
        /// The pointer-down part of a press: the usable Selectable that takes it, now selected, or
        /// null.
        /// </summary>
        private static Selectable PointerDown(GameObject target)
        {
            if (!EventDispatch.CanReceivePointer(target))
                return null;
            // The press lands on what is usable when the finger goes down, before the old
            // selection is cleared.
            Selectable selectable = EventDispatch.GetLiveComponent<Selectable>(EventDispatch.GetEventHandler<Selectable>(target));
            if (selectable == null || !selectable.CanBeUsed())
                return null;
            ClearSelectionNotTouching(target);

            EventSystem eventSystem = EventSystem.current;
            if (eventSystem)
                eventSystem.SetSelectedGameObject(selectable.gameObject);
            return selectable;
        }

        /// <summary>
        /// A press anywhere but on the selected object's selection target clears the selection.
        /// </summary>
        private static void ClearSelectionNotTouching(GameObject target)
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem && EventDispatch.GetEventHandler<ISelectHandler>(target) != eventSystem.currentSelectedGameObject)
                eventSystem.SetSelectedGameObject(null);
        }
    }
}
