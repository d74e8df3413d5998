// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI: text and its settings kept and read back (no mesh).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private static Material s_DefaultFontMaterial;

        [SerializeField]
        private string m_text = string.Empty;
        [SerializeField]
        private float m_fontSize = 36f;
        [SerializeField]
        private FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField]
        private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField]
        private TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField]
        private float m_characterSpacing;
        [SerializeField]
        private float m_wordSpacing;
        [SerializeField]
        private float m_lineSpacing;
        [SerializeField]
        private float m_paragraphSpacing;
        [SerializeField]
        private Material m_fontMaterial;

        /// <summary>
        /// Stores the string as given; TMP's setter also marks the text for re-parsing and layout.
        /// </summary>
        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public TextOverflowModes overflowMode
        {
            get { return m_overflowMode; }
            set { m_overflowMode = value; }
        }

        public float characterSpacing
        {
            get { return m_characterSpacing; }
            set { m_characterSpacing = value; }
        }

        public float wordSpacing
        {
            get { return m_wordSpacing; }
            set { m_wordSpacing = value; }
        }

        public float lineSpacing
        {
            get { return m_lineSpacing; }
            set { m_lineSpacing = value; }
        }

        public float paragraphSpacing
        {
            get { return m_paragraphSpacing; }
            set { m_paragraphSpacing = value; }
        }

        /// <summary>
        /// Never null: without a set material, the first read makes this text its own instance of
        /// the default font material, as TMP does.
        /// </summary>
        public Material fontMaterial
        {
            get
            {
                if (!m_fontMaterial)
                {
                    if (!s_DefaultFontMaterial)
                        s_DefaultFontMaterial = UIMaterials.CreateDefaultFont();
                    m_fontMaterial = UIMaterials.Instance(s_DefaultFontMaterial);
                }
                return m_fontMaterial;
            }
            set { m_fontMaterial = value; }
        }

        /// <summary>
        /// No mesh exists, so there is nothing to rebuild.
        /// </summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
