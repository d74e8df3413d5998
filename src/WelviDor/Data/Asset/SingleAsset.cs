/*
 * Wraps an AssetData for an asset that is a single file rather than a bundle. The constructor
 * copies the data and builds a nameless AssetObject whose type comes from the url's file
 * extension. The loaded Unity object is supplied later through Initialize. GetAsset returns it and
 * ignores the name, so it returns null until Initialize has run.
 */
using UnityEngine;


using Path = System.IO.Path;

namespace WelviDor.Data.Asset
{
    public class SingleAsset : AssetData
    {
        #region Public Properties
        /// <summary>
        /// Asset data.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public AssetData data { get; private set; }

        [Newtonsoft.Json.JsonIgnore]
        public AssetObject assetObject { get; private set; }

        [Newtonsoft.Json.JsonIgnore]
        public UnityEngine.Object unityObject { get; private set; }
        #endregion

        #region Constructors
        public SingleAsset(AssetData data)
        {
            this.data = data ?? throw new System.ArgumentNullException("data");

            this.Clone(this.data);

            // The type depends only on the extension of data.url, so that url must already be set
            // when the constructor runs.
            assetObject = new AssetObject()
            {
                assetId = data.id,
                name    = null,
                type    = SupportedObjects.GetTypeFromExtension(Path.GetExtension(data.url))
            };
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="asset">Source asset.</param>
        public void Initialize(UnityEngine.Object asset)
        {
            unityObject = asset;
        }

        /// <summary>
        /// Load asset.
        /// </summary>
        /// <param name="name">Not using.</param>
        /// <returns></returns>
        public override UnityEngine.Object GetAsset(string name = "")
        {
            return unityObject;
        }
        #endregion
    }
}
