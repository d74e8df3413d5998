/*
 * Holds text settings: the content string with an optional per-language StringDictionary, font
 * size and color, TextMeshPro FontStyles and TextOverflowModes, alignment, and four spacing
 * values. useContentDictionary is a property whose setter ties contentDictionary to the flag.
 * Turning it off sets the dictionary to null; turning it on creates an empty one if none exists.
 * The constructor fills in defaults. UpdateLanguageList updates the base languages and then the
 * content dictionary. Both copy methods copy the base fields before every field here.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using TMPro;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class TextProperties : WorldSpace2DProperties
    {
        private bool m_useContentDictionary;

        /// <summary>
        /// Order 40 puts the flag before contentDictionary (Order 42) in written JSON, so when it
        /// is read back the setter runs before the stored dictionary is assigned.
        /// </summary>
        [JsonProperty(Order = 40)]
        public bool useContentDictionary {
            get { return m_useContentDictionary; }
            set
            {
                m_useContentDictionary = value;
                if (!m_useContentDictionary)
                    contentDictionary = null;
                else
                {
                    if (contentDictionary == null)
                        contentDictionary = new StringDictionary();
                }
            }
        }

        [DefaultValue("TADA")]
        [JsonProperty(Order = 41)]
        public string content;

        [JsonProperty(Order = 42)]
        public StringDictionary contentDictionary;

        [DefaultValue(14f)]
        [JsonProperty(Order = 43)]
        public float fontSize;

        [DefaultValue(Default.Color.Black, typeof(Color))]
        [JsonProperty(Order = 44), JsonConverter(typeof(ColorConverter))]
        public Color fontColor;

        /// <summary>
        /// ItemConverterType makes each array element go through EnumConverter&lt;FontStyles&gt;.
        /// </summary>
        [JsonProperty(Order = 45, ItemConverterType = typeof(EnumConverter<FontStyles>))]
        public FontStyles[] fontStyles;

        [JsonProperty(Order = 46)]
        public TextAlignment textAlignment;

        [DefaultValue(typeof(TextOverflowModes), "Overflow")]
        [JsonConverter(typeof(EnumConverter<TextOverflowModes>))]
        [JsonProperty(Order = 47)]
        public TextOverflowModes wrappingMode;

        [DefaultValue(0f)]
        [JsonProperty(Order = 48)]
        public float characterSpacing;

        [DefaultValue(0f)]
        [JsonProperty(Order = 49)]
        public float wordSpacing;

        [DefaultValue(0f)]
        [JsonProperty(Order = 50)]
        public float lineSpacing;

        [DefaultValue(0f)]
        [JsonProperty(Order = 51)]
        public float paragraphSpacing;

        public TextProperties()
        {
            content = "TADA";
            var sd = new StringDictionary();
            sd.Add("English", "TADA");
            contentDictionary = sd;

            fontSize = 14f;
            fontColor = Color.black;
            fontStyles = new FontStyles[] { };
            textAlignment = TextAlignment.center;
            wrappingMode = TextOverflowModes.Overflow;
            characterSpacing = 0;
            wordSpacing = 0f;
            lineSpacing = 0f;
            paragraphSpacing = 0;

            controlType = typeof(TextControl);
            useDictionary = false;
            // Because this goes through the setter, contentDictionary is null once construction
            // finishes; setting the flag to true later creates an empty StringDictionary.
            useContentDictionary = false;
            size = new Vector2(150, 30);
        }

        public override ControlProperties Clone()
        {
            return this.Clone<TextProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<TextProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            BasicCopy(src);
        }

        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            BasicCopy(src);
        }

        public override void UpdateLanguageList(System.Collections.Generic.List<string> languages)
        {
            base.UpdateLanguageList(languages);

            this.UpdateDictionary(useContentDictionary, languages, ref contentDictionary, string.Empty);
        }

        private void BasicCopy(ControlProperties src)
        {
            if (this == src) return;
            if (!(src is TextProperties)) return;

            var copy = src as TextProperties;
            // The flag is copied first, so its setter nulls or creates contentDictionary before
            // the dictionary copy at the end.
            useContentDictionary = copy.useContentDictionary;
            content = copy.content;
            fontSize = copy.fontSize;
            fontColor = copy.fontColor;

            // Only the array reference is copied, so both objects share one array, and changing an
            // element through either one shows in the other.
            fontStyles = copy.fontStyles;
            textAlignment = copy.textAlignment;
            wrappingMode = copy.wrappingMode;
            characterSpacing = copy.characterSpacing;
            wordSpacing = copy.wordSpacing;
            lineSpacing = copy.lineSpacing;
            paragraphSpacing = copy.paragraphSpacing;

            copy.contentDictionary.Copy(ref contentDictionary, !useContentDictionary);
        }
    }
}
