/*
 * Text object variant that wraps a TextMeshPro input field with a background image and placeholder
 * text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.Object
{
    public class TextInputObject : TextObject
    {
        [SerializeField]
        private Image m_background;

        [SerializeField]
        private TMP_InputField m_inputField;

        [SerializeField]
        private TextMeshProUGUI m_placeholderText;

        public Image background => m_background;
        public TMP_InputField inputField => m_inputField;
        public TextMeshProUGUI placeholderText => m_placeholderText;
        
        /// <summary>
        /// Bounds come from sizeDelta rather than the text mesh, and ForceMeshUpdate is emptied.
        /// </summary>
        public override Vector3 boundSize => sizeDelta;

        /// <summary>
        /// Runs the base layer change, then applies the layer to every descendant so the input
        /// field's children match.
        /// </summary>
        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            SetLayerDescendants(layer);
        }

        public override void ForceMeshUpdate() {}

        public override void SetRendering(bool isWorldspace)
        {
            base.SetRendering(isWorldspace);
            SetMaterial(background, isWorldspace);
            SetTextRendering(placeholderText, isWorldspace);
        }
    }
}
