/*
 * Value type pairing a vertical and a horizontal text alignment, compared field by field through
 * Equals, the equality operators and a matching hash, with presets for top-left and centred text
 * and a deconstructor for tuple-style unpacking.
 */
using System.Runtime.CompilerServices;

namespace WelviDor
{
    [System.Serializable]
    public struct TextAlignment : System.IEquatable<TextAlignment>
    {
        public static TextAlignment @default => new TextAlignment(VerticalAlignment.Top, HorizontalAlignment.Left);
        public static TextAlignment center => new TextAlignment(VerticalAlignment.Middle, HorizontalAlignment.Center);

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.EnumConverter<VerticalAlignment>))]
        public VerticalAlignment vertical;

        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.EnumConverter<HorizontalAlignment>))]
        public HorizontalAlignment horizontal;

        public TextAlignment(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            this.vertical = vertical;
            this.horizontal = horizontal;
        }

        /// <summary>
        /// Lets callers write var (v, h) = alignment;.
        /// </summary>
        public void Deconstruct(out VerticalAlignment vertical, out HorizontalAlignment horizontal)
        {
            vertical = this.vertical;
            horizontal = this.horizontal;
        }

        /// <summary>
        /// Boxed values of other types give false; only another TextAlignment can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TextAlignment other)
            {
                return vertical == other.vertical && horizontal == other.horizontal;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(TextAlignment other)
        {
            return vertical == other.vertical && horizontal == other.horizontal;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public override int GetHashCode()
        {
            // Shifting horizontal two bits keeps swapped values apart: if vertical were 1 and
            // horizontal 2, the hash is 1 ^ 8 = 9, while the swap gives 2 ^ 4 = 6.
            return vertical.GetHashCode() ^ (horizontal.GetHashCode() << 2);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator ==(TextAlignment lhs, TextAlignment rhs)
        {
            return lhs.vertical == rhs.vertical && lhs.horizontal == rhs.horizontal;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool operator !=(TextAlignment lhs, TextAlignment rhs)
        {
            return lhs.vertical != rhs.vertical || lhs.horizontal != rhs.horizontal;
        }
    }
}
