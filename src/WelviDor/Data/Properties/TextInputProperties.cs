/*
 * Holds the settings of a text input field built on TextProperties: placeholder text with an
 * optional per-language placeholder dictionary, whether the field can be edited, whether its
 * content is hidden, and its background color. usePlaceholderDictionary is a property whose setter
 * keeps placeholderDictionary in step with the flag: null when off, created when on and missing.
 * UpdateLanguageList and the copy methods follow the TextProperties pattern for this second
 * dictionary.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class TextInputProperties : TextProperties
    {
        private bool m_usePlaceholderDictionary;

        /// <summary>
        /// Order 60 puts the flag ahead of placeholderDictionary in written JSON, so when it is
        /// read back the setter runs first and the dictionary read after it is kept.
        /// </summary>
        [JsonProperty(Order = 60)]
        public bool usePlaceholderDictionary {
            get { return m_usePlaceholderDictionary; }
            set
            {
                m_usePlaceholderDictionary = value;
                if (!m_usePlaceholderDictionary)
                    placeholderDictionary = null;
                else
                {
                    if (placeholderDictionary == null)
                        placeholderDictionary = new StringDictionary();
                }
            }
        }

        [DefaultValue("")]
        [JsonProperty(Order = 61)]
        public string placeholder = string.Empty;

        [JsonProperty(Order = 62)]
        public StringDictionary placeholderDictionary = new StringDictionary();

        [DefaultValue(true)]
        [JsonProperty(Order = 63)]
        public bool interactable = true;

        [DefaultValue(false)]
        [JsonProperty(Order = 64)]
        public bool hideContent = false;

        [DefaultValue(Default.Color.White, typeof(Color))]
        [JsonProperty(Order = 65), JsonConverter(typeof(ColorConverter))]
        public Color backgroundColor = Color.white;

        /// <summary>
        /// Field initializers run before this body, so the dictionary made by
        /// placeholderDictionary's initializer is set to null once the flag is set false below. A
        /// new input therefore starts with no placeholder dictionary, and TextProperties has
        /// already left it with no content dictionary either.
        /// </summary>
        public TextInputProperties()
        {
            controlType = typeof(TextInputControl);
            size = new Vector2(150, 30);

            useDictionary = false;
            useContentDictionary = false;
            usePlaceholderDictionary = false;
            size = new Vector2(150, 30);
            // The @ prefix lets the enum member named default be used despite the keyword.
            textAlignment = TextAlignment.@default;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<TextInputProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<TextInputProperties>();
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

            this.UpdateDictionary(usePlaceholderDictionary, languages, ref placeholderDictionary, string.Empty);
        }

        private void BasicCopy(ControlProperties src)
        {
            if (this == src) return;
            if (!(src is TextInputProperties)) return;

            var copy = src as TextInputProperties;

            // The flag is copied first, so its setter has already nulled or created
            // placeholderDictionary before the dictionary copy at the end.
            usePlaceholderDictionary = copy.usePlaceholderDictionary;
            placeholder = copy.placeholder;
            interactable = copy.interactable;
            hideContent = copy.hideContent;
            backgroundColor = copy.backgroundColor;

            copy.placeholderDictionary.Copy(ref placeholderDictionary, !usePlaceholderDictionary);
        }
    }
}
