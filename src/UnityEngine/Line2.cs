/*
 * Line2 stores a segment as two Vector3 endpoints, a and b, with index access, a midpoint and
 * value equality. Equality and the operators use Vector3.Equals, which compares components
 * exactly, not with the small tolerance of Vector3's == operator.
 */
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Line2 : IEquatable<Line2>
	{
		public Vector3 a;
		public Vector3 b;

		/// <summary>
		/// Averages the endpoints: a (0, 0, 0) and b (2, 4, 0) give (1, 2, 0).
		/// </summary>
		public Vector3 center => (a + b) / 2;

		/// <summary>
		/// Index 0 maps to a and 1 to b; any other index throws IndexOutOfRangeException.
		/// </summary>
		public Vector3 this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return a;
					case 1: return b;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Line2)} index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0:
						a = value;
						break;
					case 1:
						b = value;
						break;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Line2)} index!");
				}
			}
		}

		/// <summary>
		/// Same as default(Line2): both endpoints at the origin.
		/// </summary>
		public static Line2 zero => new Line2();

		public Line2(Vector3 a, Vector3 b)
		{
			this.a = a;
			this.b = b;
		}

		public void Deconstruct(out Vector3 a, out Vector3 b)
		{
			a = this.a;
			b = this.b;
		}

		public void Set(Vector3 newA, Vector3 newB)
		{
			a = newA;
			b = newB;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode() => a.GetHashCode() ^ (b.GetHashCode() << 2);
		/// <summary>
		/// Returns false for null or any object that is not a Line2.
		/// </summary>
		public override bool Equals(object obj)
		{
			Line2 line = obj is Line2 ? (Line2)obj : zero;
			if (obj is Line2)
				return a.Equals(line.a) && b.Equals(line.b);
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool Equals(Line2 other) => a.Equals(other.a) && b.Equals(other.b);
		public override string ToString() => $"({a}, {b})";

		/// <summary>
		/// Exact comparison means endpoints that differ only by floating-point rounding make the
		/// lines unequal.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(Line2 lhs, Line2 rhs) => lhs.a.Equals(rhs.a) && lhs.b.Equals(rhs.b);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(Line2 lhs, Line2 rhs) => !lhs.a.Equals(rhs.a) || !lhs.b.Equals(rhs.b);
	}
}
