/*
 * Four-sided float margin with per-side arithmetic. The constructor and ToString take sides in
 * left, bottom, right, top order, while Deconstruct yields left, top, right, bottom: new
 * TransformMargin(1, 2, 3, 4) prints "(1.0, 2.0, 3.0, 4.0)" but deconstructs to (1, 4, 3, 2).
 * Equals tolerates float error through Mathf.Approximately, whereas == and != compare each side
 * exactly, so two margins can be Equals yet not ==.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace WelviDor
{
	[Serializable]
	public struct TransformMargin : IEquatable<TransformMargin>
	{
		static public TransformMargin zero => new TransformMargin(0, 0, 0, 0);

		public float left;
		public float top;
		public float right;
		public float bottom;

		public TransformMargin(float left, float bottom, float right, float top)
		{
			this.left = left;
			this.bottom = bottom;
			this.right = right;
			this.top = top;
		}

		public void Deconstruct(out float left, out float top, out float right, out float bottom)
		{
			left = this.left;
			top = this.top;
			right = this.right;
			bottom = this.bottom;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode()
			=> left.GetHashCode() ^ (bottom.GetHashCode() << 2) ^ (right.GetHashCode() >> 2) ^ (top.GetHashCode() >> 1);

		/// <summary>
		/// For a non-margin obj, m is a default margin, but the following is test already makes the
		/// result false.
		/// </summary>
		public override bool Equals(object obj)
		{
			var m = obj is TransformMargin ? (TransformMargin)obj : new TransformMargin();
			return obj is TransformMargin
				&& Mathf.Approximately(left, m.left)
				&& Mathf.Approximately(top, m.top)
				&& Mathf.Approximately(right, m.right)
				&& Mathf.Approximately(bottom, m.bottom);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Equals(TransformMargin other)
			=> Mathf.Approximately(left, other.left)
			&& Mathf.Approximately(top, other.top)
			&& Mathf.Approximately(right, other.right)
			&& Mathf.Approximately(bottom, other.bottom);

		/// <summary>
		/// One decimal per side, so 1.04 and 1.0 print alike even though == tells them apart.
		/// </summary>
		public override string ToString()
			=> string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", left, bottom, right, top);

		#region Operator
		/// <summary>
		/// Exact comparison through float.Equals, unlike the tolerant Equals; NaN sides compare
		/// equal here because float.Equals treats NaN as equal to NaN.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(TransformMargin lhs, TransformMargin rhs)
			=> lhs.left.Equals(rhs.left)
			&& lhs.bottom.Equals(rhs.bottom)
			&& lhs.right.Equals(rhs.right)
			&& lhs.top.Equals(rhs.top);

		/// <summary>
		/// Side-by-side negation of ==, so exactly one of the two holds for any pair.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(TransformMargin lhs, TransformMargin rhs)
			=> !lhs.left.Equals(rhs.left)
			|| !lhs.bottom.Equals(rhs.bottom)
			|| !lhs.right.Equals(rhs.right)
			|| !lhs.top.Equals(rhs.top);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator +(TransformMargin a, TransformMargin b)
			=> new TransformMargin(a.left + b.left, a.bottom + b.bottom, a.right + b.right, a.top + b.top);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator -(TransformMargin a, TransformMargin b)
			=> new TransformMargin(a.left - b.left, a.bottom - b.bottom, a.right - b.right, a.top - b.top);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator -(TransformMargin a)
			=> new TransformMargin(-a.left, -a.bottom, -a.right, -a.top);

		/// <summary>
		/// Scales every side by d; both operand orders give the same result.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator *(TransformMargin a, float d)
			=> new TransformMargin(a.left * d, a.bottom * d, a.right * d, a.top * d);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator *(float d, TransformMargin a)
			=> new TransformMargin(a.left * d, a.bottom * d, a.right * d, a.top * d);

		/// <summary>
		/// Divides every side by d; d = 0 gives infinities or NaN by float rules rather than an
		/// exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static TransformMargin operator /(TransformMargin a, float d)
			=> new TransformMargin(a.left / d, a.bottom / d, a.right / d, a.top / d);
		#endregion Operator
	}
}
