using System;

using Newtonsoft.Json;

using UnityEngine;

using WelviDor.ControlSystem;

namespace WelviDor.Data.Properties
{
    /// <summary>
    /// Base control property.
    /// </summary>
    [System.Serializable]
    public class ControlProperties
    {
        #region Public Properties (Json)
        /// <summary>
        /// Control type.
        /// </summary>
        [JsonConverter(typeof(TypeConverter))]
        [JsonProperty(Order = 1)]
        public Type controlType { get; protected set; }

        /// <summary>
        /// Index of control.
        /// </summary>
        [DefaultValue(typeof(Guid), Default.Guid)]
        [JsonProperty(Order = 2)]
        public Guid id = Guid.NewGuid();

        /// <summary>
        /// Name of control.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty(Order = 3)]
        public string name = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// Subclass constructors overwrite controlType after this, so it only stays Control for
        /// plain instances.
        /// </summary>
        public ControlProperties()
        {
            this.controlType = typeof(Control);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Deep copy.
        /// </summary>
        /// <returns>Deep copy of this instance.</returns>
        public virtual ControlProperties Clone()
        {
            return this.Clone<ControlProperties>();
        }

        /// <summary>
        /// Shallow copy.
        /// </summary>
        /// <returns>Shallow copy of this instance.</returns>
        public virtual ControlProperties ShallowClone()
        {
            return this.ShallowClone<ControlProperties>();
        }

        /// <summary>
        /// Creates a T and deep-copies this into it. T must be the runtime type, or fields of the
        /// subclass are lost.
        /// </summary>
        public T Clone<T>() where T : ControlProperties, new()
        {
            T clone = new T();
            clone.Copy(this);
            return clone;
        }

        public T ShallowClone<T>() where T : ControlProperties, new()
        {
            T clone = new T();
            clone.ShallowCopy(this);
            return clone;
        }

        /// <summary>
        /// Deep copy from src.
        /// </summary>
        /// <param name="src">Source instance.</param>
        public virtual void Copy(ControlProperties src)
        {
            // Copy and ShallowCopy do the same work here. Subclasses differ only in the members
            // they add.
            BasicCopy(src);
        }

        /// <summary>
        /// Shallow copy from src.
        /// </summary>
        /// <param name="src">Source instance.</param>
        public virtual void ShallowCopy(ControlProperties src)
        {
            BasicCopy(src);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The actual copy process.
        /// </summary>
        /// <param name="src">Source instance.</param>
        private void BasicCopy(ControlProperties src)
        {
            // A null source leaves every field unchanged, including the freshly generated id.
            if(src == null) return;

            if(this == src) return;

            // The id is copied, not regenerated, so clones share the same id as their source.
            this.id          = src.id;
            this.name        = src.name;
            this.controlType = src.controlType;
        }
        #endregion
    }
}
