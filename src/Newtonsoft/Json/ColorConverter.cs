using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Newtonsoft.Json
{
	/// <summary>
	/// Serializes a <see cref="Color"/> to a string in Html format, and vice versa.
	/// </summary>
	public class ColorConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(Color);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			// If parsing fails, TryParseHtmlString sets the out value to its default, so the black
			// set here does not survive a failed parse.
			Color color = Color.black;
			ColorUtility.TryParseHtmlString((string)reader.Value, out color);
			return color;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// The value is written as #RRGGBBAA with alpha included, which TryParseHtmlString
			// accepts when reading.
			writer.WriteValue($"#{ColorUtility.ToHtmlStringRGBA((Color)value)}");
		}
	}
}
