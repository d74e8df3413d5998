/*
 * Extends a text control with the input field's own settings: placeholder text, interactability,
 * background color and content hiding. The placeholder comes either from one stored string or from
 * a per-language dictionary. AddPlaceholder, ChangeLanguage and UpdatePlaceholder choose which
 * text to show, and SetPlaceholder ignores null, so a missing entry leaves the old placeholder in
 * place. ApplyProperties and SetProperty push the properties onto the TextInputObject, and
 * UpdateProperties reads them back.
 */
using WelviDor.Data.Properties;
using WelviDor.Object;
using Polyglot;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.ControlSystem
{
    [RequireComponent(typeof(TextInputObject))]
    public class TextInputControl : TextControl
    {
        /// <summary>
        /// Cached on first use by the textInput getter.
        /// </summary>
        private TextInputObject m_textInput;

        public TextInputObject textInput
        {
            get
            {
                if (!m_textInput) m_textInput = GetComponent<TextInputObject>();
                return m_textInput;
            }
        }

        public TextInputProperties textInputProperties => m_data.properties as TextInputProperties;

        /// <summary>
        /// Runtime placeholder texts by language; the stored copy is
        /// textInputProperties.placeholderDictionary.
        /// </summary>
        private readonly StringDictionary placeholderDictionary = new StringDictionary();

        /// <summary>
        /// Sets up the data with TextInputProperties.
        /// </summary>
        public TextInputControl() : base()
        {
            Initialize<TextInputProperties>();
        }
        
        public void AddPlaceholder(string language, string text)
        {
            if (textInputProperties.usePlaceholderDictionary)
            {
                placeholderDictionary[language] = text;

                // The default language is applied too while the current language has none, so
                // something shows before its translation arrives.
                if (ShowsNow(language, placeholderDictionary))
                {
                    SetPlaceholder(text);
                }
            }
            else
            {
                SetPlaceholder(text);
            }
        }

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
            base.ChangeLanguage(language, defaultLanguage);
            // Hidden content is blanked on every language change.
            if (textInputProperties.hideContent)
            {
                SetText(string.Empty);
            }

            if (textInputProperties.usePlaceholderDictionary)
            {
                SetPlaceholder(placeholderDictionary.GetValue(language, defaultLanguage));
            }
            else
            {
                SetPlaceholder(textInputProperties.placeholder);
            }
        }

        public void SetPlaceholder(string text)
        {
            if (text == null) return;
            textInput.placeholderText.text = text;
        }

        /// <summary>
        /// When the stored placeholder dictionary is missing or empty, the runtime dictionary is
        /// emptied and the input text is cleared.
        /// </summary>
        public override void UpdateLanguageList(List<string> languages)
        {
            base.UpdateLanguageList(languages);

            if (textInputProperties.usePlaceholderDictionary)
            {
                if (textInputProperties.placeholderDictionary == null || textInputProperties.placeholderDictionary.Count <= 0)
                {
                    placeholderDictionary.Clear();

                    SetText(string.Empty);
                }
            }
        }

        public override void DoUpdate()
        {
            base.DoUpdate();
            // The base update runs every time; the input object is updated only while CanRun
            // allows it.
            if (!CanRun()) return;

            textInput.DoUpdate();
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
            textInput.SetLayer(layer);
        }

        protected override void UpdateProperties()
        {
            base.UpdateProperties();

            var p = textInputProperties;

            // The font size is read from the input field's pointSize.
            p.fontSize = textInput.inputField.pointSize;

            // In dictionary mode, this records the placeholder currently shown for the active
            // language.
            p.placeholder = textInput.placeholderText.text;

            p.interactable = textInput.inputField.interactable;
            p.backgroundColor = textInput.background.color;
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();

            var p = textInputProperties;
            textInput.inputField.pointSize = p.fontSize;

            textInput.background.color = p.backgroundColor;
            textInput.inputField.interactable = p.interactable;

            if (p.hideContent) SetText(string.Empty);

            var t = textInput.placeholderText;
            // In dictionary mode the placeholder is left to the language lookup, so the single
            // stored string does not overwrite it.
            if (!p.usePlaceholderDictionary) t.text = p.placeholder;

            t.alignment = p.textAlignment.ToTextAlignmentOptions();
            t.overflowMode = p.wrappingMode;

            t.characterSpacing = p.characterSpacing;
            t.wordSpacing = p.wordSpacing;
            t.paragraphSpacing = p.paragraphSpacing;

            // Runs last so the collider follows any size change made by the settings above.
            UpdateCollider();
        }

        public override void SetProperty(ref string key, ref string value)
        {
            switch (key)
            {
                case "placeholder":
                    textInputProperties.placeholder = value;
                    UpdatePlaceholder();
                    break;
                case "placeholderDictionary":
                    // Ignored while the stored dictionary is null. The value is split into a
                    // language and a text; a value that does not parse changes nothing.
                    if (textInputProperties.placeholderDictionary != null)
                    {
                        if (KeyValueParser.Parse(value, out string language, out string text))
                        {
                            textInputProperties.placeholderDictionary[language] = text;
                            // AddPlaceholder fills the runtime dictionary, and UpdatePlaceholder
                            // then shows whatever the current language resolves to.
                            AddPlaceholder(language, text);
                            UpdatePlaceholder();
                        }
                    }
                    break;
                case "interactable":
                    textInput.inputField.interactable = KeyValueSetter.Set(ref textInputProperties.interactable, value);
                    break;
                case "hideContent":
                    // True blanks the text; false lets UpdateContent restore the content.
                    if (KeyValueSetter.Set(ref textInputProperties.hideContent, value))
                    {
                        SetText(string.Empty);
                       
                    }
                    else
                    {
                        UpdateContent();
                    }
                    break;
                case "backgroundColor":
                    textInput.background.color = KeyValueSetter.Set(ref textInputProperties.backgroundColor, value);
                    break;
                default:
                    base.SetProperty(ref key, ref value);
                    break;
            }
        }

        /// <summary>
        /// Makes the same choice as ChangeLanguage, but uses the control's current language and
        /// default language.
        /// </summary>
        protected void UpdatePlaceholder()
        {
            if (textInputProperties.usePlaceholderDictionary)
            {
                SetPlaceholder(placeholderDictionary.GetValue(language, defaultLanguage));
            }
            else
            {
                SetPlaceholder(textInputProperties.placeholder);
            }
        }
    }
}
