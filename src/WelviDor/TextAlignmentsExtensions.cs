/*
 * Converts between TextMeshPro's combined TextAlignmentOptions and a TextAlignment holding
 * separate horizontal and vertical parts. The 36 options handled form a grid of six horizontal by
 * six vertical alignments, and both directions map that grid cell for cell, so each of those
 * options survives a round trip unchanged. Options outside the grid, and unmatched parts going the
 * other way, fall back to defaults.
 */
using TMPro;

namespace WelviDor
{
	static public class TextAlignmentsExtensions
	{
		/// <summary>
		/// Two independent switches split the option into its two parts; each fills one field of
		/// the result.
		/// </summary>
		static public TextAlignment ToTextAlignment(this TextAlignmentOptions value)
		{
			// Starts from a default value, so an option missing from a switch leaves that field at
			// its default.
			TextAlignment textAlignment = new TextAlignment();

			switch (value)
			{
				// Left column: one option per vertical row, the middle-row one being plain Left
				// with no vertical prefix.
				case TextAlignmentOptions.TopLeft:
				case TextAlignmentOptions.BottomLeft:
				case TextAlignmentOptions.BaselineLeft:
				case TextAlignmentOptions.MidlineLeft:
				case TextAlignmentOptions.CaplineLeft:
				case TextAlignmentOptions.Left:
					textAlignment.horizontal = HorizontalAlignment.Left;
					break;
				// Center column: a row prefix alone (Top, Bottom and so on) means horizontally
				// centred, and Center itself is the middle row.
				case TextAlignmentOptions.Top:
				case TextAlignmentOptions.Bottom:
				case TextAlignmentOptions.Baseline:
				case TextAlignmentOptions.Midline:
				case TextAlignmentOptions.Capline:
				case TextAlignmentOptions.Center:
					textAlignment.horizontal = HorizontalAlignment.Center;
					break;
				case TextAlignmentOptions.TopRight:
				case TextAlignmentOptions.BottomRight:
				case TextAlignmentOptions.BaselineRight:
				case TextAlignmentOptions.MidlineRight:
				case TextAlignmentOptions.CaplineRight:
				case TextAlignmentOptions.Right:
					textAlignment.horizontal = HorizontalAlignment.Right;
					break;
				// Justified and Flush columns follow the same pattern: one option per vertical row
				// plus the unprefixed middle-row name.
				case TextAlignmentOptions.TopJustified:
				case TextAlignmentOptions.BottomJustified:
				case TextAlignmentOptions.BaselineJustified:
				case TextAlignmentOptions.MidlineJustified:
				case TextAlignmentOptions.CaplineJustified:
				case TextAlignmentOptions.Justified:
					textAlignment.horizontal = HorizontalAlignment.Justified;
					break;
				case TextAlignmentOptions.TopFlush:
				case TextAlignmentOptions.BottomFlush:
				case TextAlignmentOptions.BaselineFlush:
				case TextAlignmentOptions.MidlineFlush:
				case TextAlignmentOptions.CaplineFlush:
				case TextAlignmentOptions.Flush:
					textAlignment.horizontal = HorizontalAlignment.Flush;
					break;
				// Geometry-centred column; its middle-row member is named CenterGeoAligned rather
				// than carrying no prefix like the other middle-row names.
				case TextAlignmentOptions.TopGeoAligned:
				case TextAlignmentOptions.BottomGeoAligned:
				case TextAlignmentOptions.BaselineGeoAligned:
				case TextAlignmentOptions.MidlineGeoAligned:
				case TextAlignmentOptions.CaplineGeoAligned:
				case TextAlignmentOptions.CenterGeoAligned:
					textAlignment.horizontal = HorizontalAlignment.GeometryCenter;
					break;
			}

			// Second pass reads the vertical part; rows are named by prefix: Top, Bottom,
			// Baseline, Midline and Capline.
			switch (value)
			{
				// Top row, where Top alone is the centred member.
				case TextAlignmentOptions.TopLeft:
				case TextAlignmentOptions.Top:
				case TextAlignmentOptions.TopRight:
				case TextAlignmentOptions.TopJustified:
				case TextAlignmentOptions.TopFlush:
				case TextAlignmentOptions.TopGeoAligned:
					textAlignment.vertical = VerticalAlignment.Top;
					break;
				// Middle row: the options with no vertical prefix, plus CenterGeoAligned.
				case TextAlignmentOptions.Left:
				case TextAlignmentOptions.Center:
				case TextAlignmentOptions.Right:
				case TextAlignmentOptions.Justified:
				case TextAlignmentOptions.Flush:
				case TextAlignmentOptions.CenterGeoAligned:
					textAlignment.vertical = VerticalAlignment.Middle;
					break;
				case TextAlignmentOptions.BottomLeft:
				case TextAlignmentOptions.Bottom:
				case TextAlignmentOptions.BottomRight:
				case TextAlignmentOptions.BottomJustified:
				case TextAlignmentOptions.BottomFlush:
				case TextAlignmentOptions.BottomGeoAligned:
					textAlignment.vertical = VerticalAlignment.Bottom;
					break;
				// Baseline row, e.g. BaselineRight gives Right horizontally and Baseline
				// vertically.
				case TextAlignmentOptions.BaselineLeft:
				case TextAlignmentOptions.Baseline:
				case TextAlignmentOptions.BaselineRight:
				case TextAlignmentOptions.BaselineJustified:
				case TextAlignmentOptions.BaselineFlush:
				case TextAlignmentOptions.BaselineGeoAligned:
					textAlignment.vertical = VerticalAlignment.Baseline;
					break;
				// Midline is its own row and stays distinct from Middle, e.g. MidlineLeft yields
				// Left and Midline, not Middle.
				case TextAlignmentOptions.MidlineLeft:
				case TextAlignmentOptions.Midline:
				case TextAlignmentOptions.MidlineRight:
				case TextAlignmentOptions.MidlineJustified:
				case TextAlignmentOptions.MidlineFlush:
				case TextAlignmentOptions.MidlineGeoAligned:
					textAlignment.vertical = VerticalAlignment.Midline;
					break;
				// Capline row, the last of the six; an option in no row keeps the default vertical
				// value.
				case TextAlignmentOptions.CaplineLeft:
				case TextAlignmentOptions.Capline:
				case TextAlignmentOptions.CaplineRight:
				case TextAlignmentOptions.CaplineJustified:
				case TextAlignmentOptions.CaplineFlush:
				case TextAlignmentOptions.CaplineGeoAligned:
					textAlignment.vertical = VerticalAlignment.Capline;
					break;
			}

			return textAlignment;
		}

		/// <summary>
		/// Inverse of ToTextAlignment: picks the row by the vertical part, then the column by the
		/// horizontal part.
		/// </summary>
		static public TextAlignmentOptions ToTextAlignmentOptions(this TextAlignment value)
		{
			switch (value.vertical)
			{
				case VerticalAlignment.Top:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.TopLeft;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Top;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.TopRight;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.TopJustified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.TopFlush;
						case HorizontalAlignment.GeometryCenter:
							return TextAlignmentOptions.TopGeoAligned;
						// An unknown horizontal value falls back to the row's Left option.
						default:
							return TextAlignmentOptions.TopLeft;
					}
				// Middle row uses the unprefixed names, so Middle with Center gives plain Center.
				case VerticalAlignment.Middle:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.Left;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Center;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.Right;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.Justified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.Flush;
						case HorizontalAlignment.GeometryCenter:
							// Middle with GeometryCenter maps to CenterGeoAligned, matching the
							// forward mapping of that option.
							return TextAlignmentOptions.CenterGeoAligned;
						default:
							return TextAlignmentOptions.Left;
					}

				case VerticalAlignment.Bottom:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.BottomLeft;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Bottom;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.BottomRight;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.BottomJustified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.BottomFlush;
						case HorizontalAlignment.GeometryCenter:
							return TextAlignmentOptions.BottomGeoAligned;
						default:
							return TextAlignmentOptions.BottomLeft;
					}
				// Baseline row, e.g. Baseline with Justified gives BaselineJustified.
				case VerticalAlignment.Baseline:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.BaselineLeft;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Baseline;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.BaselineRight;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.BaselineJustified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.BaselineFlush;
						case HorizontalAlignment.GeometryCenter:
							return TextAlignmentOptions.BaselineGeoAligned;
						default:
							return TextAlignmentOptions.BaselineLeft;
					}

				case VerticalAlignment.Midline:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.MidlineLeft;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Midline;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.MidlineRight;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.MidlineJustified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.MidlineFlush;
						case HorizontalAlignment.GeometryCenter:
							return TextAlignmentOptions.MidlineGeoAligned;
						default:
							return TextAlignmentOptions.MidlineLeft;
					}

				// Capline row; Capline with Center gives plain Capline, the prefix alone marking
				// the centred column.
				case VerticalAlignment.Capline:
					switch (value.horizontal)
					{
						case HorizontalAlignment.Left:
							return TextAlignmentOptions.CaplineLeft;
						case HorizontalAlignment.Center:
							return TextAlignmentOptions.Capline;
						case HorizontalAlignment.Right:
							return TextAlignmentOptions.CaplineRight;
						case HorizontalAlignment.Justified:
							return TextAlignmentOptions.CaplineJustified;
						case HorizontalAlignment.Flush:
							return TextAlignmentOptions.CaplineFlush;
						case HorizontalAlignment.GeometryCenter:
							return TextAlignmentOptions.CaplineGeoAligned;
						default:
							return TextAlignmentOptions.CaplineLeft;
					}
			}

			// Reached only for a vertical value outside the six cases, which maps to TopLeft
			// whatever the horizontal part.
			return TextAlignmentOptions.TopLeft;
		}
	}
}
