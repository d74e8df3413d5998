/*
 * Serializable record that links an action, a state and a component by Guid, plus that component's
 * type name and asset data.
 */
using System;
using WelviDor.ControlSystem;
using WelviDor.Data.Asset;

namespace WelviDor.Data.ActionSystem
{
    [Serializable]
    public class ComponentData
    {
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid actionId;
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid stateId;
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid componentId;

        /// <summary>
        /// Json.NET skips this live control reference, so deserializing never fills it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public ObjectControl control;

        public string    typeName  = null;
        public AssetData assetData = null;
    }
}
