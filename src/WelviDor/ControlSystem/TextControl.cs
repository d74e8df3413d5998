/*
 * Drives a required TextObject component from TextProperties and keeps the two in step:
 * ApplyProperties pushes stored values to the object's text, UpdateProperties reads them back, and
 * SetProperty changes one key in both at once. Content and font can each come from a per-language
 * dictionary, switched by separate flags, useContentDictionary for text and useDictionary for
 * fonts. AddText and AddFont fill those dictionaries, ChangeLanguage and UpdateContent pick the
 * entry to show, and UpdateLanguageList clears them when the stored dictionaries are null or
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Polyglot;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace WelviDor.ControlSystem
{
	[RequireComponent(typeof(Object.TextObject))]
	public class TextControl : WorldSpace2DControl
    {
		protected Object.TextObject text
		{
			get
			{
				// Cached on first use; a destroyed component is looked up again.
				if (!m_text) m_text = GetComponent<Object.TextObject>();
				return m_text;
			}
		}

		private Object.TextObject m_text;

		public TMP_FontAsset defaultFont { set; get; }
		private TMP_FontAsset font;
        private readonly StringDictionary textDictionary = new StringDictionary();
        private readonly StringKeyDictionary<TMP_FontAsset> fontDictionary = new StringKeyDictionary<TMP_FontAsset>();

		public Data.Properties.TextProperties textProperties => m_data.properties as Data.Properties.TextProperties;

		public TextControl() : base()
		{
			Initialize<Data.Properties.TextProperties>();
		}

        /// <summary>
        /// Every Initialize&lt;TProperties&gt; call on this type also sets up TextValueSets, which
        /// UpdateValueSets casts m_data.valueSets to.
        /// </summary>
        protected override void Initialize<TProperties>()
		{
			Initialize<Data.ValueSets.TextValueSets, TProperties>();
		}

        public void AddText(string language, string text)
        {
            // In dictionary mode the current language's text, or the default language's while the
            // current one has none, is shown immediately; others are only stored for later
            // ChangeLanguage calls.
            if (textProperties.useContentDictionary)
            {
                textDictionary[language] = text;
                if (ShowsNow(language, textDictionary))
                    SetText(text);
            }
            else
            {
                SetText(text);
            }
        }

		public void AddFont(TMP_FontAsset fontAsset)
        {
			// Only stored; ChangeLanguage reads it when font dictionary mode is off.
			font = fontAsset;
		}

		public void AddFont(string language, TMP_FontAsset fontAsset)
        {
			// Fonts follow useDictionary, not useContentDictionary, so text and fonts can be in
			// different modes.
			if (objectProperties.useDictionary)
            {
				fontDictionary[language] = fontAsset;
				if (ShowsNow(language, fontDictionary)) AddFont(fontAsset);
			}
            else
            {
				AddFont(fontAsset);
            }
        }

        public override void SetLayer(int layer)
        {
            base.SetLayer(layer);
			text.SetLayer(layer);
        }

        public override void ChangeLanguage(string language, string defaultLanguage)
        {
			base.ChangeLanguage(language, defaultLanguage);
			// Outside content dictionary mode the single stored content is shown again for every
			// language.
			if (textProperties.useContentDictionary)
			{
				SetText(textDictionary.GetValue(language, defaultLanguage));
			}
			else
            {
				SetText(textProperties.content);
            }

            if (objectProperties.useDictionary)
            {
                SetFont(fontDictionary.GetValue(language, defaultLanguage));
            }
            else
            {
                SetFont(font);
            }
        }

        public void SetText(string text)
        {
			// A null text leaves the current content in place; an empty string does not and clears
			// it.
			if (text == null) return;
			this.text.content = text;
			// Rebuilds the mesh and collider so the collider matches the new text's size.
			AfterApplyProperties();
        }

        private void SetFont(TMP_FontAsset fontAsset)
        {
			if (!fontAsset) return;
        }

		public override void UpdateLanguageList(List<string> languages)
		{
			base.UpdateLanguageList(languages);
			// With dictionary mode on but no stored entries, the cached fonts are dropped and
			// defaultFont is used; the same goes for text, which is emptied.
			if(objectProperties.useDictionary
				&& (objectProperties.assetDictionary == null
				|| objectProperties.assetDictionary.Count <= 0))
			{
				fontDictionary.Clear();
				SetFont(defaultFont);
			}
			
			if(textProperties.useContentDictionary
                && (textProperties.contentDictionary == null
				|| textProperties.contentDictionary.Count <= 0))
            {
				textDictionary.Clear();
				SetText(string.Empty);
            }
		}

		public override void DoUpdate()
		{
			base.DoUpdate();
			// The base update runs even when CanRun fails; only the text object's update is
			// skipped.
			if(!CanRun()) return;
			text.DoUpdate();
		}

		protected override void UpdateValueSets() 
		{
			base.UpdateValueSets();
			var valueSets = m_data.valueSets as Data.ValueSets.TextValueSets;
			EnumNameList.SetTo<FontStyles>(ref valueSets.fontStyles);
			EnumNameList.SetTo<VerticalAlignment>(ref valueSets.verticalAlignments);
			EnumNameList.SetTo<HorizontalAlignment>(ref valueSets.horizontalAlignments);
			EnumNameList.SetTo<TextOverflowModes>(ref valueSets.wrappingModes);
		}
		
		protected override void UpdateProperties()
		{
			base.UpdateProperties();

			// The fields read here have to match those ApplyProperties writes, since it does the
			// reverse copy.
			var properties = textProperties;
			var current = text.text;
			// In content dictionary mode the shown text belongs to one language, so it is not
			// written back into content.
			if(!properties.useContentDictionary) properties.content = current.text;
			properties.fontSize = current.fontSize;
			properties.fontStyles = current.fontStyle.ToArrayNoNormal();
			properties.fontColor = current.color;
			properties.textAlignment = current.alignment.ToTextAlignment();
			properties.wrappingMode = current.overflowMode;
			properties.characterSpacing = current.characterSpacing;
			properties.wordSpacing = current.wordSpacing;
			properties.lineSpacing = current.lineSpacing;
			properties.paragraphSpacing = current.paragraphSpacing;

		}

        public override void SetProperty(ref string key, ref string value)
        {
			switch (key)
            {
				case "content":
					textProperties.content = value;
					// In dictionary mode the new content is stored but the dictionary entry stays
					// on screen.
					UpdateContent();
					break;
				case "contentDictionary":
					// Ignored when the stored dictionary is null or the value does not parse into
					// a language and a text.
					if(textProperties.contentDictionary != null)
					{
						string lang, text;	
						if(KeyValueParser.Parse(value, out lang, out text))
						{
							textProperties.contentDictionary[lang] = text;
							// AddText shows the entry if ShowsNow accepts its language;
							// UpdateContent then picks again by current and default language.
							AddText(lang, text);
							UpdateContent();
						}
					}
					break;
				case "fontSize":
					text.text.fontSize = KeyValueSetter.Set(ref textProperties.fontSize, value);
					break;
				case "fontColor":
					text.text.color = KeyValueSetter.Set(ref textProperties.fontColor, value);
					break;
				case "fontStyles":
					// The list parsed from value is stored in fontStyles and folded into one style
					// for the text object.
					text.text.fontStyle = KeyValueSetter.SetEnum(out textProperties.fontStyles, KeyValueParser.ToArray(value), textProperties.fontStyles).ToFontStyle();
					break;
				case "textAlignment":
					// A value that does not parse into a key and a value leaves alignment unchanged.
					if (KeyValueParser.Parse(value, out var alignmentKey, out var alignmentValue))
						text.text.alignment = KeyValueSetter.Set(ref textProperties.textAlignment, alignmentKey, alignmentValue).ToTextAlignmentOptions();
					break;
				case "wrappingMode":
					text.text.overflowMode = KeyValueSetter.SetEnum(ref textProperties.wrappingMode, value);
					break;
                case "characterSpacing":
					text.text.characterSpacing = KeyValueSetter.Set(ref textProperties.characterSpacing, value);
					break;
				case "wordSpacing":
					text.text.wordSpacing = KeyValueSetter.Set(ref textProperties.wordSpacing, value);
					break;
				case "lineSpacing":
					text.text.lineSpacing = KeyValueSetter.Set(ref textProperties.lineSpacing, value);
					break;
				case "paragraphSpacing":
					text.text.paragraphSpacing = KeyValueSetter.Set(ref textProperties.paragraphSpacing, value);
					break;
				default:
					base.SetProperty(ref key, ref value);
					break;
            }
        }

        protected override void ApplyProperties()
		{
			base.ApplyProperties();
			var properties = textProperties;
			var current = text.text;
			// Content is applied only outside dictionary mode; in that mode ChangeLanguage and
			// UpdateContent set the text.
			if (!properties.useContentDictionary) current.text = properties.content;
            current.fontSize = properties.fontSize;
            current.fontStyle = properties.fontStyles.ToFontStyle();
            current.color = properties.fontColor;
            current.alignment = properties.textAlignment.ToTextAlignmentOptions();
            current.overflowMode = properties.wrappingMode;
			current.characterSpacing = properties.characterSpacing;
			current.wordSpacing = properties.wordSpacing;
			current.lineSpacing = properties.lineSpacing;
			current.paragraphSpacing = properties.paragraphSpacing;
        }

		protected override void AfterApplyProperties()
        {
			text.ForceMeshUpdate();
			UpdateCollider();
        }

        protected void UpdateContent()
        {
			if(textProperties.useContentDictionary)
            {
				// Makes the same choice of text as ChangeLanguage, without touching the font.
				SetText(textDictionary.GetValue(language, defaultLanguage));
            }
            else
            {
				SetText(textProperties.content);
            }
        }
	}
}
