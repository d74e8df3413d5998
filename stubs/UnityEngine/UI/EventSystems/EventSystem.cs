// Stand-in for UnityEngine.EventSystems.EventSystem (current, selection) and the delivery rules of ExecuteEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> s_enabled = new List<EventSystem>();

        [NonSerialized]
        private GameObject m_CurrentSelected;
        [NonSerialized]
        private bool m_SelectionGuard;

        static EventSystem()
        {
            EngineLoop.Resetting += () => s_enabled.Clear();
        }

        /// <summary>
        /// The first enabled event system, or null when the scene has none.
        /// </summary>
        public static EventSystem current
        {
            get { return s_enabled.Count > 0 ? s_enabled[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        /// <summary>
        /// Selects an object (null clears the selection): the components of the previously selected
        /// object get IDeselectHandler.OnDeselect, then those of the new one ISelectHandler.OnSelect.
        /// Selecting the object that is already selected does nothing.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError($"Attempting to select {selected} while already selecting an object.");
                return;
            }

            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                    return;

                var eventData = new BaseEventData(this);
                EventDispatch.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(eventData));
                m_CurrentSelected = selected;
                EventDispatch.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(eventData));
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        private void OnEnable()
        {
            if (!s_enabled.Contains(this))
                s_enabled.Add(this);
        }

        private void OnDisable()
        {
            s_enabled.Remove(this);
        }
    }

    /// <summary>
    /// Sends events to the components of an object, as Unity's ExecuteEvents does: only to
    /// enabled components of an object that is active in the hierarchy; an exception in one
    /// handler is logged and the others still run.
    /// </summary>
    internal static class EventDispatch
    {
        internal static bool Execute<T>(GameObject target, Action<T> call) where T : class
        {
            if (!target || !target.activeInHierarchy)
                return false;

            bool sent = false;
            foreach (Component component in target.components.ToArray())
            {
                if (!(component is T handler) || !IsLive(component))
                    continue;
                sent = true;
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return sent;
        }

        /// <summary>
        /// The object itself or its nearest ancestor with a live T component, as Unity bubbles
        /// pointer events up the hierarchy.
        /// </summary>
        internal static GameObject GetEventHandler<T>(GameObject target) where T : class
        {
            for (Transform t = target ? target.transform : null; t; t = t.parent)
            {
                foreach (Component component in t.gameObject.components)
                {
                    if (component is T && IsLive(component))
                        return t.gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// The first live T component of the object, or null.
        /// </summary>
        internal static T GetLiveComponent<T>(GameObject target) where T : class
        {
            if (!target)
                return null;
            foreach (Component component in target.components)
            {
                if (component is T found && IsLive(component))
                    return found;
            }
            return null;
        }

        /// <summary>
        /// A pointer can reach the object: it is active in the hierarchy and no enabled CanvasGroup
        /// on it or above it blocks raycasts.
        /// </summary>
        internal static bool CanReceivePointer(GameObject target)
        {
            return target && target.activeInHierarchy && AllGroups(target, g => g.blocksRaycasts);
        }

        /// <summary>
        /// No enabled CanvasGroup on the object or above it turns interaction off.
        /// </summary>
        internal static bool GroupsAllowInteraction(GameObject target)
        {
            return AllGroups(target, g => g.interactable);
        }

        private static bool AllGroups(GameObject target, Func<CanvasGroup, bool> test)
        {
            for (Transform t = target.transform; t; t = t.parent)
            {
                foreach (Component component in t.gameObject.components)
                {
                    if (component is CanvasGroup group && group.enabled && !group.m_destroyed && !test(group))
                        return false;
                }
            }
            return true;
        }

        private static bool IsLive(Component component)
        {
            if (component.m_destroyed)
                return false;
            return !(component is Behaviour behaviour) || behaviour.isActiveAndEnabled;
        }
    }
}
