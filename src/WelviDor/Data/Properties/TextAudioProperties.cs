/*
 * Pairs an audio setting with a text setting and keeps per-language timed content in a
 * TimeContentDictionary. The constructor turns off useDictionary here and the content dictionary
 * of the nested text. Copying clones text and audio into new objects and then copies
 * contentDictionary. UpdateLanguageList updates the base languages and then this dictionary,
 * passing a new TimeContentList as the value.
 */
using WelviDor.ControlSystem;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class TextAudioProperties : ObjectProperties
    {
        [JsonProperty(Order = 30)]
        public AudioProperties audio = new AudioProperties();

        [JsonProperty(Order = 31)]
        public TextProperties text = new TextProperties();

        [JsonProperty(Order = 32)]
        public TimeContentDictionary contentDictionary = new TimeContentDictionary();

        public TextAudioProperties()
        {
            controlType = typeof(TextAudioControl);
            useDictionary = false;
            text.useContentDictionary = false;
        }

        public override ControlProperties Clone()
        {
            return this.Clone<TextAudioProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<TextAudioProperties>();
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

        public override void UpdateLanguageList(List<string> languages)
        {
            base.UpdateLanguageList(languages);

            // The true argument is fixed, unlike TextProperties, which passes its own
            // useContentDictionary flag.
            this.UpdateDictionary(true, languages, ref contentDictionary, new TimeContentList());
        }

        private void BasicCopy(ControlProperties src)
        {
            if (this == src) return;
            // A self-copy or a source of another type keeps text, audio and contentDictionary
            // unchanged.
            if(!(src is TextAudioProperties)) return;

            var copy = src as TextAudioProperties;

            // text and audio are copied, so the copy's changes stay its own.
            text = copy.text?.Clone() as TextProperties;
            audio = copy.audio?.Clone() as AudioProperties;

            if(text != null)
            {
                // Only the copy's text turns off its content map.
                text.useContentDictionary = false;
            }

            copy.contentDictionary.Copy(ref contentDictionary, false);
        }
    }
}
