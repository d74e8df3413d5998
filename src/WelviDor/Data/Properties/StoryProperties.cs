/*
 * Forms the root of a story: version, thumbnail, description, the language list with its default
 * language, the asset list and the scenes. The private dictionary is an id index over the assets,
 * filled by MakeAssetDictionary and read by GetAssetData, so every lookup returns null until
 * MakeAssetDictionary has run. Copy copies the story fields and the scenes, while ShallowCopy
 * copies the story fields only. Both leave at least one language in the list.
 */
using WelviDor.ControlSystem;
using WelviDor.Data.Asset;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WelviDor.Data.Properties
{
    [Serializable]
    public class StoryProperties : ControlProperties
    {
        [JsonProperty(Order = 10)]
        public int? version = null;

        [DefaultValue("")]
        [JsonProperty(Order = 11)]
        public string thumbnail = null;

        [DefaultValue("")]
        [JsonProperty(Order = 12)]
        public string description = null;

        [JsonProperty(Order = 13)]
        public List<string> languages = new List<string>();

        [DefaultValue("English")]
        [JsonProperty(Order = 14)]
        public string defaultLanguage = "English";

        [JsonProperty(Order = 15)]
        public List<AssetData> assets = new List<AssetData>();

        [JsonProperty(Order = 16)]
        public List<SceneProperties> scenes = new List<SceneProperties>();

        /// <summary>
        /// Being private and unmarked, this index is skipped by Json.NET's default member rules,
        /// and the copy methods do not touch it, so a copied or loaded story needs its own
        /// MakeAssetDictionary call.
        /// </summary>
        private readonly Dictionary<Guid, AssetData> dictionary = new Dictionary<Guid, AssetData>();

        public StoryProperties()
        {
            controlType = typeof(StoryControl);
        }

        public override ControlProperties Clone()
        {
            return this.Clone<StoryProperties>();
        }

        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<StoryProperties>();
        }

        public override void Copy(ControlProperties src)
        {
            base.Copy(src);

            if (this == src) return;
            if (!(src is StoryProperties)) return;

            var copy = src as StoryProperties;
            BasicCopy(copy);

            // Copy children
            copy.scenes.Copy(ref scenes, false);
            
        }
        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);

            if (this == src) return;
            if (!(src is StoryProperties)) return;

            var copy = src as StoryProperties;
            BasicCopy(copy);
        }

        private void BasicCopy(StoryProperties props)
        {
            version = props.version;
            thumbnail = props.thumbnail;
            description = props.description;
            defaultLanguage = props.defaultLanguage;
            props.languages.Copy(ref languages, false);
            props.assets.Copy(ref assets, false);

            // If the source had no languages, the list ends up holding English alone.
            if (languages.Count <= 0)
                languages.Add("English");
        }

        /// <summary>
        /// Adds defaultLanguage when it is missing. Example: languages [French] with
        /// defaultLanguage English becomes [French, English]. A null or empty defaultLanguage adds
        /// nothing, and a null list is first replaced by an empty one.
        /// </summary>
        public void UpdateLanguageList()
        {
            if (languages == null)
                languages = new List<string>();

            if (!string.IsNullOrEmpty(defaultLanguage) && !languages.Contains(defaultLanguage))
            {
                languages.Add(defaultLanguage);
            }
        }

        public void MakeAssetDictionary()
        {
            foreach (var asset in assets)
            {
                // Only ids not yet present are added, so among duplicate ids the first asset wins,
                // and entries remain even after their asset leaves the list.
                if (!dictionary.ContainsKey(asset.id))
                {
                    dictionary.Add(asset.id, asset);
                }
            }
        }

        public AssetData GetAssetData(Guid id)
        {
            if (dictionary.ContainsKey(id))
                return dictionary[id];
            else
                return null;
        }

        /// <summary>
        /// Clears url on every asset in place and leaves all other asset fields as they are.
        /// </summary>
        public void RemovePlatformSpecificUrls()
        {
            for (var i = 0; i < assets.Count; ++i)
            {
                assets[i].url = null;
            }
        }
    }
}
