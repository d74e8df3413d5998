/*
 * Wraps a Toggle with a text label and re-raises its value changes as an event that carries this
 * component, recording the last value seen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace WelviDor.UI
{
    [RequireComponent(typeof(Toggle))]
    public class TextToggle : UIBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI m_text;

        private Toggle m_toggle;

        public Toggle toggle
        {
            get
            {
                if (!m_toggle) m_toggle = GetComponent<Toggle>();
                return m_toggle;
            }
        }

        public string text
        {
            get
            {
                return m_text.text;
            }
            set
            {
                m_text.text = value;
            }
        }

        /// <summary>
        /// Starts false and changes only when the toggle reports a change, so it can differ from
        /// toggle.isOn until then.
        /// </summary>
        public bool value { get; private set; }

        public event Action<TextToggle> onValueChanged;

        private void OnEnable() 
        {
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        private void OnDisable() 
        {
            // RemoveAllListeners drops every runtime listener on the toggle's event, not just the
            // one added in OnEnable.
            toggle.onValueChanged.RemoveAllListeners();
        }

        private void OnValueChanged(bool value)
        {
            this.value = value;
            onValueChanged?.Invoke(this);
        }
    }
}
