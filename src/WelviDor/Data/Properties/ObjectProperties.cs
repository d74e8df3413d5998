using Newtonsoft.Json;

using System;
using System.Collections.Generic;

using UnityEngine;

using WelviDor.ControlSystem;
using WelviDor.ActionSystem;
using WelviDor.Data.Asset;

namespace WelviDor.Data.Properties
{
    /// <summary>
    /// Base asset properties class.
    /// </summary>
    [System.Serializable]
    public class ObjectProperties : ControlProperties
    {
        #region Fields
        private bool m_useDictionary = false;
        #endregion

        #region Public Fields
        /// <summary>
        /// Default action.
        /// </summary>
        [JsonProperty(Order = int.MaxValue - 1)]
        public DefaultControlAction defaultAction;

        /// <summary>
        /// Collection of actions.
        /// </summary>
        [JsonProperty(Order = int.MaxValue)]
        public List<ControlAction> actions;
        #endregion

        #region Public Properties
        /// <summary>
        /// Whether use multi language assets or not.
        /// </summary>
        [JsonProperty(Order = 6)]
        public bool useDictionary
        {
            // Toggling on creates an empty dictionary if none exists. Toggling off discards it, so
            // its entries are lost and are not restored by toggling back on.
            get { return m_useDictionary; }
            set
            {
                if((m_useDictionary = value) == false)
                {
                    assetDictionary = null;
                }
                else
                {
                    if(assetDictionary == null) assetDictionary = new AssetDictionary();
                }
            }
        }
        #endregion

        #region Public Properties (Json)
        /// <summary>
        /// The asset.
        /// </summary>
        [JsonProperty(Order = 4)]
        public AssetObject assetObject = null;

        /// <summary>
        /// The asset dictionary.
        /// </summary>
        [JsonProperty(Order = 5)]
        public AssetDictionary assetDictionary = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Replaces the base constructor's control type, so a fresh instance maps to ObjectControl.
        /// </summary>
        public ObjectProperties() : base()
        {
            this.controlType = typeof(ObjectControl);
        }
        #endregion

        #region Public Methods
        public virtual void UpdateLanguageList(List<string> languages)
        {
            // Drops the dictionary when multi-language is off or the list is null or empty;
            // otherwise it adds the language keys with a null asset as the value.
            this.UpdateDictionary<AssetDictionary, AssetObject>(this.useDictionary, languages, ref assetDictionary);
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        /// <returns>Deep copy of this instance.</returns>
        public override ControlProperties Clone()
        {
            return this.Clone<ObjectProperties>();
        }

        /// <summary>
        /// Shallow copy.
        /// </summary>
        /// <returns>Shallow copy of this instance.</returns>
        public override ControlProperties ShallowClone()
        {
            return this.ShallowClone<ObjectProperties>();
        }

        /// <summary>
        /// Deep copy from src.
        /// </summary>
        /// <param name="src">Source instance.</param>
        public override void Copy(ControlProperties src)
        {
            base.Copy(src);
            BasicCopy(src);
        }

        /// <summary>
        /// Shallow copy from src.
        /// </summary>
        /// <param name="src">Source instance.</param>
        public override void ShallowCopy(ControlProperties src)
        {
            base.ShallowCopy(src);
            BasicCopy(src);
        }

        /// <summary>
        /// Whether used asset or not. (in assetDictionary.)
        /// </summary>
        /// <param name="id">The asset id.</param>
        /// <returns></returns>
        public bool IsUsingAsset(Guid id)
        {
            // In dictionary mode only dictionary values are checked and assetObject is ignored.
            // Null values are skipped.
            if(useDictionary)
            {
                if(assetDictionary == null) return false;
                foreach(var item in assetDictionary)
                {
                    if(item.Value != null && item.Value.assetId == id) return true;
                }
                return false;
            }
            return assetObject != null && assetObject.assetId == id;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The actual copy process.
        /// </summary>
        /// <param name="src">Source instance.</param>
        private void BasicCopy(ControlProperties src)
        {
            // Self-copy returns early, because copying into itself with the dictionary toggle
            // could reset the dictionary before it is read.
            if(this == src) return;

            // A plain ControlProperties source only carries the base fields, which base.Copy has
            // already copied.
            if(!(src is ObjectProperties)) return;

            var copy = src as ObjectProperties;

            // copy basic value
            this.useDictionary = copy.useDictionary;
            this.assetObject   = copy.assetObject;

            // copy action sets
            this.defaultAction = copy.defaultAction;
            // The setter call above has already made assetDictionary null or non-null to match the
            // source's mode. The last argument follows that mode, so order matters: swapping these
            // lines would read the old toggle state.
            Collection<AssetObject>.Copy(copy.assetDictionary, ref this.assetDictionary, !this.useDictionary);
            // The last argument is true in both Copy and ShallowCopy. Whether this makes a deep
            // copy depends on Collection.Copy.
            Collection.Copy(copy.actions, ref this.actions, true);
        }

        /// <summary>
        /// The dictionary ends up null whenever multi-language is off or no languages are given.
        /// Callers must handle a null dictionary in that case.
        /// </summary>
        protected void UpdateDictionary<TDictionary, TValue>(bool isMultiLanguages, List<string> languages, ref TDictionary dictionary, TValue defaultValue = default) where TDictionary : StringKeyDictionary<TValue>, new()
        {
            if(!isMultiLanguages || languages == null || languages.Count <= 0)
            {
                dictionary = null;
            }
            else
            {
                if(dictionary == null) dictionary = new TDictionary();
                dictionary.AddKeys(languages, defaultValue);
            }
        }
        #endregion
    }
}
