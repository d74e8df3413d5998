// Stand-in for UnityEngine.UI.Button: onClick, raised by a user click through UnityEngine.EventSystems.UserInput.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>
        /// Get-only here; Unity's onClick also has a setter.
        /// </summary>
        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        internal override void Press()
        {
            if (!CanBeUsed())
                return;
            m_OnClick.Invoke();
        }
    }
}
