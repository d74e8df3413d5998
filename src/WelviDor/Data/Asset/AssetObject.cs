using System;

using UnityEngine;

using Newtonsoft.Json;

namespace WelviDor.Data.Asset
{
    /// <summary>
    /// Asset information.
    /// </summary>
    [System.Serializable]
    public class AssetObject
    {
        #region Fields
        /// <summary>
        /// Asset id.
        /// </summary>
        [DefaultValue(typeof(Guid), Default.Guid)]
        [JsonProperty(Order = 1)]
        public Guid assetId;

        /// <summary>
        /// Asset type.
        /// </summary>
        [JsonProperty(Order = 3)]
        public Type type;

        /// <summary>
        /// Internal asset name in the asset bundle.
        /// If the SingleAsset null.
        /// </summary>
        [JsonProperty(Order = 2)]
        public string name = null;
        #endregion
    }
}
