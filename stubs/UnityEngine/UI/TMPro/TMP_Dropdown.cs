// Stand-in for TextMesh Pro's TMP_Dropdown: options, value clamped to them, onValueChanged when it changes.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private TMP_Text m_CaptionText;
        [SerializeField]
        private List<string> m_Options = new List<string>();
        [SerializeField]
        private int m_Value;
        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>
        /// Index of the chosen option. Ignored while there are no options; otherwise clamped to
        /// them, and a changed value raises onValueChanged.
        /// </summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Options.Count == 0)
                    return;
                int newValue = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (newValue == m_Value)
                    return;
                m_Value = newValue;
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>
        /// Read-back for the host: the option texts in order.
        /// </summary>
        internal List<string> options
        {
            get { return m_Options; }
        }

        /// <summary>
        /// Appends the texts to the options already there.
        /// </summary>
        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        /// <summary>
        /// The caption text, when one is set, shows the chosen option.
        /// </summary>
        private void RefreshShownValue()
        {
            if (m_CaptionText)
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : string.Empty;
        }

        /// <summary>
        /// The value is an option index, or else an option's text (exact, then ignoring case).
        /// </summary>
        internal override bool SetValueAsUser(string value)
        {
            int index;
            if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                index = m_Options.IndexOf(value);
                if (index < 0)
                    index = m_Options.FindIndex(o => string.Equals(o, value, StringComparison.OrdinalIgnoreCase));
            }
            if (index < 0 || index >= m_Options.Count)
                return false;
            this.value = index;
            return true;
        }
    }
}
