// Stand-in for UnityEngine.UI.Toggle: isOn, raising onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>
        /// Setting a different value raises onValueChanged with it.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>
        /// A click flips the toggle.
        /// </summary>
        internal override void Press()
        {
            if (!CanBeUsed())
                return;
            isOn = !isOn;
        }

        internal override bool SetValueAsUser(string value)
        {
            if (!bool.TryParse(value, out bool on))
                return false;
            isOn = on;
            return true;
        }
    }
}
