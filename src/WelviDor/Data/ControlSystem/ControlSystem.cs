/*
 * Containers that pair a control's value sets with its properties; SerializedControl keeps a Type
 * beside properties held as a string.
 */
using System;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using Newtonsoft.Json;
using UnityEngine;

namespace WelviDor.Data.ControlSystem
{
    [Serializable]
    public class SerializedControl
    {
        public Type   type;
        public string properties;
    }

    /// <summary>
    /// 負責將 data ( <see cref="ControlProperties"/>, <see cref="ControlValueSets"/> ) 存成 <see cref="ControlData"/>。
    /// </summary>
    [Serializable]
    public class ControlData
    {
        public ControlValueSets  valueSets;
        public ControlProperties properties;

        /// <summary>
        /// Builds a ControlData whose two members are fresh default-constructed instances of the
        /// given subclasses, so callers pick the concrete types without creating either object
        /// themselves.
        /// </summary>
        public static ControlData Create<TValueSets, TProperties>()
        where TValueSets  : ControlValueSets, new()
        where TProperties : ControlProperties, new()
        {
            return new ControlData()
            {
                    valueSets  = new TValueSets(),
                    properties = new TProperties()
            };
        }
    }
}
