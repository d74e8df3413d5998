using System;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// A struct holding a simple 4 sided polygon.
	/// </summary>
	[Serializable]
	public struct Polygon4 : IEquatable<Polygon4>
	{
		/// <summary>
		/// The points are stored in winding order a, b, c, d, and the edge midpoints follow that
		/// order.
		/// </summary>
		public Vector3 a;
		public Vector3 b;
		public Vector3 c;
		public Vector3 d;

		/// <summary>
		/// getter for quick midpoints for point a and point b
		/// </summary>
		public Vector3 ab => (a + b) / 2;

		/// <summary>
		/// getter for quick midpoints for point b and point c
		/// </summary>
		public Vector3 bc => (b + c) / 2;

		/// <summary>
		/// getter for quick midpoints for point c and point d
		/// </summary>
		public Vector3 cd => (c + d) / 2;

		/// <summary>
		/// getter for quick midpoints for point d and point a
		/// </summary>
		public Vector3 da => (d + a) / 2;

		/// <summary>
		/// getter for quick average of all 4 points, finding the center of this rectangle.
		/// </summary>
		public Vector3 center => (a + b + c + d) / 4;

		/// <summary>
		/// Get the point at a given index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		/// <exception cref="IndexOutOfRangeException"></exception>
		public Vector3 this[int index]
		{
			get
			{
				// Index 0 to 3 maps to a to d. Anything else throws, and Combine relies on exactly
				// four points.
				switch (index)
				{
					case 0: return a;
					case 1: return b;
					case 2: return c;
					case 3: return d;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Polygon4)} index!");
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
					case 2:
						c = value;
						break;
					case 3:
						d = value;
						break;
					default: throw new IndexOutOfRangeException($"Invalid {nameof(Polygon4)} index!");
				}
			}
		}

		/// <summary>
		/// zero is the default value, with all four points at the origin.
		/// </summary>
		public static Polygon4 zero => new Polygon4();

		public Polygon4(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
		{
			this.a = a;
			this.b = b;
			this.c = c;
			this.d = d;
		}

		public void Deconstruct(out Vector3 a, out Vector3 b, out Vector3 c, out Vector3 d)
		{
			a = this.a;
			b = this.b;
			c = this.c;
			d = this.d;
		}

		public void Set(Vector3 newA, Vector3 newB, Vector3 newC, Vector3 newD)
		{
			a = newA;
			b = newB;
			c = newC;
			d = newD;
		}

		/// <summary>
		/// Translate mutates in place. When called on a struct copy or on a readonly field, the
		/// change does not reach the original.
		/// </summary>
		public void Translate(Vector3 position)
		{
			a += position;
			b += position;
			c += position;
			d += position;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode() => a.GetHashCode() ^ (b.GetHashCode() << 2) ^ (c.GetHashCode() >> 2) ^ (d.GetHashCode() >> 1);
		public override bool Equals(object obj)
		{
			// zero stands in only so that the cast compiles. The real result comes from the type
			// check on the next line.
			Polygon4 poly = obj is Polygon4 ? (Polygon4)obj : zero;
			if (obj is Polygon4)
				return a.Equals(poly.a) && b.Equals(poly.b) && c.Equals(poly.c) && d.Equals(poly.d);
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool Equals(Polygon4 other) => a.Equals(other.a) && b.Equals(other.b) && c.Equals(other.c) && d.Equals(other.d);
		public override string ToString() => $"({a}, {b}, {c}, {d})";

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(Polygon4 lhs, Polygon4 rhs) => lhs.a.Equals(rhs.a) && lhs.b.Equals(rhs.b) && lhs.c.Equals(rhs.c) && lhs.d.Equals(rhs.d);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(Polygon4 lhs, Polygon4 rhs) => !lhs.a.Equals(rhs.a) || !lhs.b.Equals(rhs.b) || !lhs.c.Equals(rhs.c) || !lhs.d.Equals(rhs.d);
	}
}
