using System;

using UnityEngine;

namespace WelviDor.Data.Asset
{
    /// <summary>
    /// Asset file information.
    /// </summary>
    [System.Serializable]
    public class AssetData
    {
        #region Fields
        /// <summary>
        /// Asset id.
        /// </summary>
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid id;

        /// <summary>
        /// Asset name.
        /// </summary>
        public string name;

        /// <summary>
        /// Asset storage.
        /// </summary>
        public AssetType type;

        /// <summary>
        /// Urls collection.
        /// </summary>
        public Urls urls;

        /// <summary>
        /// Metadata collection.
        /// </summary>
        public StringDictionary metadata;

        /// <summary>
        /// Current platform url.
        /// </summary>
        public string url;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public AssetData() { }

        /// <summary>
        /// Create AssetData from other.
        /// </summary>
        /// <param name="other">Source asset data.</param>
        public AssetData(AssetData other)
        {
           // A null source leaves all fields at their defaults.
           Clone(other);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Clone from other.
        /// </summary>
        /// <param name="other">Source asset data.</param>
        protected virtual void Clone(AssetData other)
        {
            if(other == null) return;

            this.id       = other.id;
            this.name     = other.name;
            // Urls is a struct, so this copies all platform paths by value.
            urls          = other.urls;
            this.url      = other.url;
            this.type     = other.type;
            // The last argument is true, unlike the reference copy of urls above.
            Collection<string>.Copy(other.metadata, ref this.metadata, true);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Whether the current asset is valid.
        /// </summary>
        /// <returns>Validation result.</returns>
        public bool Validate()
        {
            // Both an id and a resolved url are required. An asset that has not been through
            // Prepare fails unless url was set directly.
            return id != Guid.Empty && !string.IsNullOrEmpty(url);
        }

        /// <summary>
        /// Load asset.
        /// </summary>
        /// <param name="name">The internal name of the asset in the asset bundle.</param>
        /// <returns></returns>
        public virtual UnityEngine.Object GetAsset(string name = "")
        {
            return null;
        }

        public void AddMetadata(string key, string value)
        {
            // Null or empty keys are silently ignored. Null values are stored as empty strings.
            if(string.IsNullOrEmpty(key)) return;
            if(metadata == null) metadata = new StringDictionary();
            // Uses Add, so how a duplicate key behaves depends on StringDictionary.Add.
            metadata.Add(key, value ?? string.Empty);
        }

        public bool ContainsMetadata(string key)
        {
            // A null metadata dictionary or a null key gives false rather than an exception.
            return metadata != null && key != null ? metadata.ContainsKey(key) : false;
        }

        public string GetMetadata(string key)
        {
            return ContainsMetadata(key) ? metadata[key] : null;
        }

        public void Prepare()
        {
            // Fixes url for the current platform. Validate and SingleAsset read this field and do
            // not call GetUrl themselves.
            url = GetUrl();
        }

        /// <summary>
        /// Returns a path that matches the current platform.
        /// </summary>
        /// <returns></returns>
        public string GetUrl()
        {
            // Editors resolve the same way as the players. Any platform without its own path falls
            // back to webgl, and so do platforms not listed here.
            switch(Application.platform)
            {
                case RuntimePlatform.OSXEditor            :
                case RuntimePlatform.OSXPlayer            : return urls.osx     ?? urls.webgl;
                case RuntimePlatform.WindowsEditor        :
                case RuntimePlatform.WindowsPlayer        : return urls.windows ?? urls.webgl;
                case RuntimePlatform.LinuxEditor          :
                case RuntimePlatform.LinuxPlayer          : return urls.linux   ?? urls.webgl;
                case RuntimePlatform.IPhonePlayer         : return urls.ios     ?? urls.webgl;
                case RuntimePlatform.Android              : return urls.android ?? urls.webgl;
                case RuntimePlatform.WebGLPlayer          :
                default                                   : return urls.webgl;
            }
        }

        public override string ToString()
        {
            return string.Format("(id={0}, name={1}, type={2}, url={3})", id, name, type, url);
        }
        #endregion

        #region Subclasses
        /// <summary>
        /// Urls collection of assets.
        /// Store paths according to platform and provide current path.
        /// </summary>
        [System.Serializable]
        public struct Urls
        {
            /// <summary>
            /// Asset path for the webgl platform.
            /// </summary>
            public string webgl;

            /// <summary>
            /// Asset path for the android platform.
            /// </summary>
            public string android;

            /// <summary>
            /// Asset path for the ios platform.
            /// </summary>
            public string ios;

            /// <summary>
            /// Asset path for the windows platform.
            /// </summary>
            public string windows;

            /// <summary>
            /// Asset path for the osx platform.
            /// </summary>
            public string osx;

            /// <summary>
            /// Asset path for the linux platform.
            /// </summary>
            public string linux;
        }
        #endregion
    }
}
