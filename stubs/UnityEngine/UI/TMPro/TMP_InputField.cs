// Stand-in for TextMesh Pro's TMP_InputField: point size, interactable and the typed text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField]
        private TMP_Text m_TextComponent;
        [SerializeField]
        private Graphic m_Placeholder;
        [SerializeField]
        private float m_GlobalPointSize = 14f;
        [SerializeField]
        private string m_Text = string.Empty;

        /// <summary>
        /// Also sets the font size of the text component and of a text placeholder, as TMP does.
        /// </summary>
        public float pointSize
        {
            get { return m_GlobalPointSize; }
            set
            {
                m_GlobalPointSize = Mathf.Max(0f, value);
                if (m_Placeholder is TMP_Text placeholder && placeholder)
                    placeholder.fontSize = m_GlobalPointSize;
                if (m_TextComponent)
                    m_TextComponent.fontSize = m_GlobalPointSize;
            }
        }

        /// <summary>
        /// Host-facing read-back (Unity's name): the field's text. Setting it shows it in the text
        /// component and hides the placeholder while it is not empty.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                if (m_TextComponent)
                    m_TextComponent.text = m_Text;
                if (m_Placeholder)
                    m_Placeholder.enabled = m_Text.Length == 0;
            }
        }

        internal override bool SetValueAsUser(string value)
        {
            text = value;
            return true;
        }
    }
}
