using System;
using Newtonsoft.Json;
using UnityEngine;

namespace WelviDor
{
    /// <summary>
    /// The ComponentModel DefaultValue, which Newtonsoft reads, plus a form that takes the value as
    /// JSON text of the given type, e.g. ("{ \"x\": 0, \"y\": 0 }", typeof(Vector2)) as in Default.
    /// </summary>
    public class DefaultValueAttribute : System.ComponentModel.DefaultValueAttribute
    {
        public DefaultValueAttribute(bool value) : base(value) { }
        public DefaultValueAttribute(int value) : base(value) { }
        public DefaultValueAttribute(float value) : base(value) { }
        public DefaultValueAttribute(string value) : base(value) { }
        public DefaultValueAttribute(object value) : base(value) { }
        public DefaultValueAttribute(Type type, string value) : base(type, value) { }

        /// <summary>
        /// A Color is written as an html string such as "#FFFFFFFF", the form ColorConverter reads.
        /// </summary>
        public DefaultValueAttribute(string json, Type type)
            : base(type == typeof(Color)
                ? JsonConvert.DeserializeObject($"\"{json}\"", type, new ColorConverter())
                : Json.Deserialize(json, type))
        {
        }
    }
}
