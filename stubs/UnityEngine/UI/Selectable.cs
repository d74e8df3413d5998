// Stand-in for UnityEngine.UI.Selectable: interactable state and the click/set entry points of the UI input.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        /// <summary>
        /// Turning it off while the object is selected clears the selection, as in Unity.
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value)
                    return;
                m_Interactable = value;
                EventSystem eventSystem = EventSystem.current;
                if (!m_Interactable && eventSystem && eventSystem.currentSelectedGameObject == gameObject)
                    eventSystem.SetSelectedGameObject(null);
            }
        }

        /// <summary>
        /// Host-facing (Unity's name): interactable itself and no enabled CanvasGroup on this object
        /// or above it has interactable off.
        /// </summary>
        public bool IsInteractable()
        {
            return m_Interactable && EventDispatch.GroupsAllowInteraction(gameObject);
        }

        /// <summary>
        /// Usable by a user right now: active and enabled, and interactable.
        /// </summary>
        internal bool CanBeUsed()
        {
            return isActiveAndEnabled && IsInteractable();
        }

        /// <summary>
        /// A user's click on the control (after it has been selected). Nothing by default.
        /// </summary>
        internal virtual void Press()
        {
        }

        /// <summary>
        /// A user's change of the control's value, given as text; false when the control takes no
        /// value or the text does not fit.
        /// </summary>
        internal virtual bool SetValueAsUser(string value)
        {
            return false;
        }

        // Selection states are not drawn; the interfaces make a selectable a selection target,
        // as in Unity.
        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
        }
    }
}
