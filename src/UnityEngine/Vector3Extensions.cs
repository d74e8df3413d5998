using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Extension methods for working with vector 3s.
	/// Includes wrapping angles, rounding to whole values, rotating and projecting points.
	/// </summary>
	public static class Vector3Extensions
	{
		/// <summary>
		/// Wraps all euler angle values between the range of -360f lower and 360f upper.
		/// </summary>
		/// <param name="angles">The angles being wrapped.</param>
		/// <returns>The newly wrapped angles.</returns>
		public static Vector3 WrapAngles(this Vector3 angles)
		{
			// Each component is wrapped into -360 to 360. See FloatExtensions.WrapAngle.
			angles.x = angles.x.WrapAngle();
			angles.y = angles.y.WrapAngle();
			angles.z = angles.z.WrapAngle();
			return angles;
		}

		/// <summary>
		/// Rounds all values in a vector to whole numbers.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Vector3 Round(this Vector3 value)
		{
			// Mathf.Round rounds halves to the nearest even number, so 2.5 becomes 2 and 3.5
			// becomes 4.
			Vector3 result = Vector3.zero;
			result.x = Mathf.Round(value.x);
			result.y = Mathf.Round(value.y);
			result.z = Mathf.Round(value.z);
			return result;
		}

		/// <summary>
		/// Rotates a point in world space around the desired transform.
		/// </summary>
		/// <param name="point">The point being rotated.</param>
		/// <param name="transform">The transform being rotated around.</param>
		/// <returns></returns>
		public static Vector3 RotateAround(this Vector3 point, Transform transform)
		{
			// A destroyed or null transform returns the point unchanged. The transform's scale is
			// ignored.
			if (transform)
			{
				point = transform.rotation * (point - transform.position) + transform.position;
			}
			return point;
		}

		/// <summary>
		/// Rotates a point in world space around the desired angle.
		/// </summary>
		/// <param name="point">The point being rotated.</param>
		/// <param name="pivot">The pivot being rotated around.</param>
		/// <param name="angle">The angle being rotated by.</param>
		/// <returns></returns>
		public static Vector3 RotateAround(this Vector3 point, Vector3 pivot, Quaternion angle)
		{
			// The offset from the pivot is rotated and then shifted back. Rotating (1,0,0) by 90
			// degrees around y about (0,0,0) gives about (0,0,-1).
			return angle * (point - pivot) + pivot;
		}

		/// <summary>
		/// Projects a vector onto a plane.
		/// </summary>
		/// <param name="vector">The vector being projected.</param>
		/// <param name="planeOrigin">The origin of the plane being projected onto.</param>
		/// <param name="planeNormal">The normal of the plane being projected onto.</param>
		/// <returns>The projected vector.</returns>
		public static Vector3 ProjectOnPlaneWithOrigin(this Vector3 vector, Vector3 planeOrigin, Vector3 planeNormal)
		{
			// Projecting relative to the origin lets the plane sit off the world origin. With
			// origin (0,5,0) and normal up, (2,9,1) becomes (2,5,1).
			Vector3 originDifference = (vector - planeOrigin);
			Vector3 projection = Vector3.ProjectOnPlane(originDifference, planeNormal);
			return projection + planeOrigin;
		}

		/// <summary>
		/// Combines bounds from a center point with the desired polygons.
		/// </summary>
		/// <param name="center"></param>
		/// <param name="rects"></param>
		/// <returns></returns>
		public static Bounds Combine(this Vector3 center, params Polygon4[] rects)
		{
			// The bounds start as a zero-size box at center, so center is always included even if
			// it lies outside every polygon. A null array returns that point.
			Bounds bounds = new Bounds(center, Vector3.zero);
			for (int i = 0; rects != null && i < rects.Length; i++)
			{
				Polygon4 rect = rects[i];
				for (int j = 0; j < 4; j++)
				{
					bounds.Encapsulate(rect[j]);
				}
			}
			return bounds;
		}
	}
}
