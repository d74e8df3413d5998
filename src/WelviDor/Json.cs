/*
 * Newtonsoft JSON helpers that rename the $type property to object_type on output and back on
 * input, so stored text carries object_type while Json.NET still reads its own type marker.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization.Formatters;

namespace WelviDor
{
    public static class Json
    {
        /// <summary>
        /// TypeNameHandling.Auto writes a type marker only where the runtime type differs from the
        /// declared one; Serialize and both Deserialize overloads use these settings.
        /// </summary>
        public static readonly JsonSerializerSettings EditorSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormat = FormatterAssemblyStyle.Simple
        };

        public static readonly JsonSerializerSettings SaveSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormat = FormatterAssemblyStyle.Simple,
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,
        };

        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, EditorSettings).Replace("\"$type\"", "\"object_type\"");
        }

        public static T Deserialize<T>(string json)
        {
            // The rename is a text replace over the whole string, done before parsing.
            return JsonConvert.DeserializeObject<T>(json.Replace("\"object_type\"", "\"$type\""), EditorSettings);
        }

        public static object Deserialize(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json.Replace("\"object_type\"", "\"$type\""), type, EditorSettings);
        }
    }
}
