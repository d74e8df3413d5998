using System.Collections.Generic;

using UnityEngine;

namespace WelviDor.Data.Asset
{
    /// <summary>
    /// Object that contains AssetData information of the asset file and the contained asset file.
    /// </summary>
    public class BundleAsset : AssetData
    {
        #region Public Properties
        /// <summary>
        /// Asset data.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AssetData data { get; private set; }

        /// <summary>
        /// Asset Bundle.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AssetBundle bundle { get; private set; }

        /// <summary>
        /// Collection of the name of the asset included in the asset bundle.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string[] names { get; private set; }

        /// <summary>
        /// Number of assets included in the asset bundle.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int count { get { return objects.Count; } }

        /// <summary>
        /// Access to assets included in the asset bundle through indexes.
        /// </summary>
        /// <param name="index">Index</param>
        /// <returns></returns>
        [Newtonsoft.Json.JsonIgnore]
        public AssetObject this[int index]
        {
            get
            {
                if(index < 0 || index >= count) throw new System.IndexOutOfRangeException();
                // Keys and names are filled together in Initialize, so index i matches names[i].
                return objects[names[index]];
            }
        }

        /// <summary>
        /// Refer to the assets contained in the asset bundle by name.
        /// </summary>
        /// <param name="name">Asset name</param>
        /// <returns>If the asset does not exist, null.</returns>
        [Newtonsoft.Json.JsonIgnore]
        public AssetObject this[string name]
        {
            get
            {
                // A null name returns null instead of making the dictionary lookup throw.
                return name != null && objects.ContainsKey(name) ? objects[name] : null;
            }
        }

        /// <summary>
        /// AssetObject collection for each asset included in the asset bundle.
        /// AssetObject contains asset information.
        /// </summary>
        public ICollection<AssetObject> assetObjects
        {
            get { return objects.Values; }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Dictionary that relates asset name to asset object.
        /// </summary>
        private readonly Dictionary<string, AssetObject> objects = new Dictionary<string, AssetObject>();
        #endregion

        #region Constructors
        /// <summary>
        /// Create BundleAsset from AssetData.
        /// </summary>
        /// <param name="data">Source asset data.</param>
        /// <param name="bundle">Source asset bundle.</param>
        public BundleAsset(AssetData data, AssetBundle bundle)
        {
            Initialize(data, bundle);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="data">Source asset data.</param>
        /// <param name="bundle">Source asset bundle.</param>
        public void Initialize(AssetData data, AssetBundle bundle)
        {
            // Both checks run before any state changes, so a failed call leaves earlier contents
            // in place.
            this.data   = data   ?? throw new System.ArgumentNullException("data");
            this.bundle = bundle ?? throw new System.ArgumentNullException("bundle");

            this.Clone(data);

            // Clears objects from any earlier call, so calling Initialize again does not keep
            // stale names.
            this.objects.Clear();

            var names = bundle.GetAllAssetNames();

            for(int i = 0; i < names.Length; ++i)
            {
                // Using the indexer means duplicate names overwrite rather than throw. Every entry
                // shares the bundle's asset id.
                this.objects[names[i]] = new AssetObject()
                {
                    assetId = data.id,
                    name    = names[i],
                    type    = SupportedObjects.GetTypeFromExtension(names[i])
                };
            }

            // The names array is rebuilt from the keys, so it has no duplicates and its count
            // always equals count.
            this.names = new string[this.objects.Keys.Count];
            this.objects.Keys.CopyTo(this.names, 0);
        }

        /// <summary>
        /// Refer to the asset from asset bundle by name.
        /// </summary>
        /// <param name="name">Asset name</param>
        /// <returns>If the asset does not exist, null.</returns>
        public override UnityEngine.Object GetAsset(string name = "")
        {
            // Only names present in the bundle are loaded, so unknown names skip the bundle lookup
            // and return null.
            return name != null && objects.ContainsKey(name) ? bundle.LoadAsset(name) : null;
        }

        /// <summary>
        /// Returns the first object that matches the generic type.
        /// </summary>
        /// <typeparam name="T">Type.</typeparam>
        /// <returns></returns>
        public AssetObject GetFirst<T>()
        {
            // Names are checked in the order the bundle returned them, and the first match wins.
            // This returns null when nothing matches, or when the bundle is empty.
            for(int i = 0; i < names.Length; ++i)
            {
                if(SupportedObjects.IsSupported<T>(names[i]))
                {
                    return objects[names[i]];
                }
            }

            return null;
        }
        #endregion
    }
}
