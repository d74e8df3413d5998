using Newtonsoft.Json;
using System;

namespace Newtonsoft.Json
{
	/// <summary>
	/// Serializes a generic enum to a string of its name, and vice versa.
	/// </summary>
	/// <typeparam name="TEnum">A type of enum, must be generic.</typeparam>
	public class EnumConverter<TEnum> : JsonConverter where TEnum : struct
	{
		private static readonly Type TEnumType = typeof(TEnum);

		public override bool CanConvert(Type objectType)
		{
			// TEnum is only constrained to struct, so this converter claims a type only when TEnum
			// really is that enum.
			return objectType.IsEnum && objectType == TEnumType && TEnumType.IsEnum;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			TEnum value = default;
			// A name that does not match leaves the default value, which is the member with value
			// 0. Nothing is reported.
			Enum.TryParse((string)reader.Value, out value);
			return value;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// GetName returns null for values that are not named members, such as combined flags,
			// so null is written.
			writer.WriteValue(Enum.GetName(TEnumType, value));
		}
	}
}
