using System;

namespace UnityEngine
{
	/// <summary>
	/// This type holds two flags, x and y: the two-axis twin of Bool3.
	/// </summary>
	[Serializable]
	public struct Bool2 : IEquatable<Bool2>
	{
		public bool x;
		public bool y;

		public Bool2(bool x, bool y)
		{
			this.x = x;
			this.y = y;
		}

		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
		public override bool Equals(object obj) => obj is Bool2 other && Equals(other);
		public override string ToString() => $"({x}, {y})";

		public bool Equals(Bool2 other) => x == other.x && y == other.y;

		public static bool operator ==(Bool2 lhs, Bool2 rhs) => lhs.x == rhs.x && lhs.y == rhs.y;

		public static bool operator !=(Bool2 lhs, Bool2 rhs) => lhs.x != rhs.x || lhs.y != rhs.y;

		/// <summary>
		/// As with Bool3, one bool spreads into both fields, so b == true means both are true.
		/// </summary>
		public static implicit operator Bool2(bool value) => new Bool2(value, value);
	}
}
