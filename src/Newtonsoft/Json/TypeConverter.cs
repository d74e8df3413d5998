using Newtonsoft.Json;
using System;

namespace Newtonsoft.Json
{
	/// <summary>
	/// Serializes a System.Type to a string of its full name, and vice versa.
	/// </summary>
	public class TypeConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Type);
		}

		/// <summary>
		/// Type.GetType returns null for a name it cannot resolve, so the property is set to null.
		/// Without an assembly-qualified name, only types in the calling assembly or mscorlib
		/// resolve.
		/// </summary>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return Type.GetType((string)reader.Value);
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// This writes FullName only, with no assembly part. Reading it back depends on
			// Type.GetType resolving that plain name.
			writer.WriteValue(((Type)value).FullName);
		}
	}
}
