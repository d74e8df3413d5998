/*
 * TransformData holds a position, a scale and a rotation given as Euler angles, as a serializable
 * value. GetData and GetLocalData in TransformExtensions fill it from a Transform, and Set and
 * SetLocal write it back. Equality compares all three fields exactly through Vector3.Equals.
 */
using System;
using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// A struct containing transform data, position, scale, and rotation.
	/// </summary>
	[Serializable]
	public struct TransformData : IEquatable<TransformData>
	{
		/// <summary>
		/// Zero position, unit scale and zero rotation; unlike default(TransformData), whose scale
		/// is (0, 0, 0).
		/// </summary>
		public static TransformData @default => new TransformData(Vector3.zero, Vector3.one, Vector3.zero);

		public Vector3 position;
		public Vector3 scale;
		public Vector3 rotation;

		/// <summary>
		/// Arguments are position, scale, rotation in that order; since all three are Vector3,
		/// swapping scale and rotation still compiles.
		/// </summary>
		public TransformData(Vector3 position, Vector3 scale, Vector3 rotation)
		{
			this.position = position;
			this.scale = scale;
			this.rotation = rotation;
		}

		/// <summary>
		/// Outputs keep the constructor's order: position, scale, rotation.
		/// </summary>
		public void Deconstruct(out Vector3 position, out Vector3 scale, out Vector3 rotation)
		{
			position = this.position;
			scale = this.scale;
			rotation = this.rotation;
		}

		public void Set(Vector3 newPosition, Vector3 newScale, Vector3 newRotation)
		{
			position = newPosition;
			scale = newScale;
			rotation = newRotation;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public override int GetHashCode() => position.GetHashCode() ^ (scale.GetHashCode() << 2) ^ (rotation.GetHashCode() >> 2);
		/// <summary>
		/// Returns false for null or any object that is not a TransformData.
		/// </summary>
		public override bool Equals(object obj)
		{
			TransformData data = obj is TransformData ? (TransformData)obj : default;
			if (obj is TransformData)
				return position.Equals(data.position) && scale.Equals(data.scale) && rotation.Equals(data.rotation);
			return false;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public bool Equals(TransformData other) => position.Equals(other.position) && scale.Equals(other.scale) && rotation.Equals(other.rotation);
		public override string ToString() => $"({position}, {scale}, {rotation})";

		/// <summary>
		/// Exact per-component comparison, so a rotation of 0 and one of 360 degrees are unequal
		/// even though they describe the same orientation.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator ==(TransformData lhs, TransformData rhs) => lhs.position.Equals(rhs.position) && lhs.scale.Equals(rhs.scale) && lhs.rotation.Equals(rhs.rotation);

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool operator !=(TransformData lhs, TransformData rhs) => !lhs.position.Equals(rhs.position) || !lhs.scale.Equals(rhs.scale) || !lhs.rotation.Equals(rhs.rotation);
	}
}
