using System;
using System.Linq;
using TMPro;

namespace WelviDor
{
	/// <summary>
	/// Converts between TextMesh Pro's FontStyles flags and the array of single styles that
	/// TextProperties stores.
	/// </summary>
	static public class FontStylesExtensions
	{
		/// <summary>
		/// ORs the styles into one value; an empty or null array gives Normal.
		/// </summary>
		static public FontStyles ToFontStyle(this FontStyles[] values)
		{
			var result = FontStyles.Normal;
			if (values == null) return result;
			for (int i = 0; i < values.Length; i++)
			{
				result |= values[i];
			}
			return result;
		}

		/// <summary>
		/// Lists each style flag set in value, in flag order; Normal (no flag) is left out.
		/// </summary>
		static public FontStyles[] ToArrayNoNormal(this FontStyles value)
		{
			return ((FontStyles[])Enum.GetValues(typeof(FontStyles)))
				.Where(style => style != FontStyles.Normal && (value & style) == style)
				.ToArray();
		}
	}
}
