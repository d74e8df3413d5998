/*
 * A panel with one text field whose content comes from a format template filled in by SetText.
 * SetTemplate must be called first, because string.Format throws on a null template.
 */
using UnityEngine;
using TMPro;

namespace WelviDor.UI 
{
    [RequireComponent(typeof(CanvasGroup))]
    public class InfoPanel : Panel
    {
        [SerializeField]
        private TextMeshProUGUI m_text;

        private string template;

        public TextMeshProUGUI text { get { return m_text; } }

        public void SetText(string text)
        {
            m_text.text = string.Format(template, text);
        }

        public void SetTemplate(string template) 
        {
            // Null becomes an empty template, after which SetText shows empty text.
            this.template = template ?? string.Empty;
        }

        public void Show(string text)
        {
            SetText(text);
            Show();
        }
    }
}
