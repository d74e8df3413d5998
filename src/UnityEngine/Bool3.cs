/*
 * Bool3 holds three bools as a serializable value type, readable and writable by index (0, 1, 2)
 * or by deconstruction, with value equality over all three components. Comparing with a single
 * bool tests all three components against it, and a bool converts implicitly to a Bool3 that
 * repeats it in each component.
 */
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Bool3 : IEquatable<Bool3>
	{
		public bool x;
		public bool y;
		public bool z;

		/// <summary>
		/// Index 0 maps to x, 1 to y and 2 to z; any other index throws IndexOutOfRangeException on
		/// both get and set.
		/// </summary>
		public bool this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Bool3)} index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0:
						this.x = value;
						break;
					case 1:
						this.y = value;
						break;
					case 2:
						this.z = value;
						break;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Bool3)} index!");
				}
			}
		}

		public Bool3(bool x, bool y, bool z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Deconstruct(out bool x, out bool y, out bool z)
		{
			x = this.x;
			y = this.y;
			z = this.z;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		/// <summary>
		/// Returns false for null or any non-Bool3 object, including a boxed bool, because the
		/// implicit bool conversion is not applied to an object argument.
		/// </summary>
		public override bool Equals(object obj)
		{
			Bool3 vector = obj is Bool3 ? (Bool3)obj : default;
			if (obj is Bool3)
				return x == vector.x && y == vector.y && z == vector.z;
			return false;
		}
		public override string ToString() => $"({x}, {y}, {z})";

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool Equals(Bool3 other) => x == other.x && y == other.y && z == other.z;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(Bool3 lhs, Bool3 rhs) => lhs.x == rhs.x && lhs.y == rhs.y && lhs.z == rhs.z;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(Bool3 lhs, Bool3 rhs) => !(lhs.x == rhs.x) || !(lhs.y == rhs.y) || !(lhs.z == rhs.z);

		/// <summary>
		/// True only when every component equals the bool, so new Bool3(true, true, false) == true
		/// is false, and the matching != gives true.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(Bool3 lhs, bool rhs) => lhs.x == rhs && lhs.y == rhs && lhs.z == rhs;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(Bool3 lhs, bool rhs) => !(lhs.x == rhs) || !(lhs.y == rhs) || !(lhs.z == rhs);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(bool lhs, Bool3 rhs) => lhs == rhs.x && lhs == rhs.y && lhs == rhs.z;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(bool lhs, Bool3 rhs) => !(lhs == rhs.x) || !(lhs == rhs.y) || !(lhs == rhs.z);

		/// <summary>
		/// A bool can stand where a Bool3 is expected: Bool3 b = true gives (true, true, true).
		/// </summary>
		public static implicit operator Bool3(bool value) => new Bool3(value, value, value);
	}
}
