/*
 * Wraps the required Button and a TextMeshPro label, exposing the label's text and re-raising
 * clicks as onClick with this component. The click handler is attached in OnEnable.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace WelviDor.UI
{
    [RequireComponent(typeof(Button))]
    public class TextButton : UIBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_text;

        public string text
        {
            get { return m_text.text; }
            set { m_text.text = value; }
        }

        public event Action<TextButton> onClick;


        private Button m_button;

        protected Button button
        {
            get
            {
                if (!m_button) m_button = GetComponent<Button>();
                return m_button;
            }
        }


        private void OnEnable()
        {
            button.onClick.AddListener(OnClickHandler);
        }

        private void OnDisable()
        {
            // Removes every listener on the Button, including any added by other components, not
            // only OnClickHandler.
            button.onClick.RemoveAllListeners();
        }

        private void OnClickHandler()
        {
            onClick?.Invoke(this);
        }
    }
}
