/*
 * Unordered pair of Guids: Equals, both operators and the hash all ignore order, so (x, y) and (y,
 * x) compare equal and hash alike, which lets the pair serve as a key in sets and dictionaries.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace WelviDor
{
    [Serializable]
    public struct GuidPair : IEquatable<GuidPair>
    {
        /// <summary>
        /// With settings that use DefaultValueHandling.IgnoreAndPopulate, a field equal to this
        /// declared default is left out of the JSON and filled back in on read.
        /// </summary>
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid a;
        [DefaultValue(typeof(Guid), Default.Guid)]
        public Guid b;

        public GuidPair(Guid a, Guid b)
        {
            this.a = a;
            this.b = b;
        }

        public bool Contains(Guid value)
        {
            return a == value || b == value;
        }

        public override int GetHashCode()
        {
            // Symmetric, as Equals treats the swapped pair as the same pair.
            return a.GetHashCode() ^ b.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is GuidPair))
                return false;

            return Equals((GuidPair)obj);
        }

        public bool Equals(GuidPair other)
        {
            return (a == other.a && b == other.b) || (a == other.b && b == other.a);
        }

        public static bool operator ==(GuidPair lhs, GuidPair rhs)
        {
            return (lhs.a == rhs.a && lhs.b == rhs.b) || (lhs.a == rhs.b && lhs.b == rhs.a);
        }

        public static bool operator !=(GuidPair lhs, GuidPair rhs)
        {
            return (lhs.a != rhs.a || lhs.b != rhs.b) && (lhs.a != rhs.b || lhs.b != rhs.a);
        }
    }
}
