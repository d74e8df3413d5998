using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// A simple extension class for the <see cref="Bounds"/> struct.
	/// </summary>
	public static class BoundsExtensions
	{
		/// <summary>
		/// Turns some <see cref="Bounds"/> into its top and bottom rectangles (4 sided quads).
		/// A custom <see cref="Polygon4"/> class is used for this process since Unity provides no such data structure.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static (Polygon4 top, Polygon4 bottom) ToTopBottomRectangles(this Bounds bounds)
		{
			// Corners are built around the origin from the half-sizes, then shifted to the center.
			// With extents (1,2,3) and center (0,5,0), the top face lies at y = 7.
			float x = bounds.extents.x, y = bounds.extents.y, z = bounds.extents.z;
			Polygon4 top = new Polygon4(
				new Vector3(-x, y, z),
				new Vector3(-x, y, -z),
				new Vector3(x, y, -z),
				new Vector3(x, y, z)
			);
			// Polygon4 is a struct, so Translate changes this local copy in place before it is
			// returned.
			top.Translate(bounds.center);

			Polygon4 bottom = new Polygon4(
				new Vector3(-x, -y, z),
				new Vector3(-x, -y, -z),
				new Vector3(x, -y, -z),
				new Vector3(x, -y, z)
			);
			bottom.Translate(bounds.center);

			return (top, bottom);
		}

		/// <summary>
		/// Turns some bounds into two middle vertical rectangles (4 sided quads).
		/// A custom <see cref="Polygon4"/> class is used for this process since Unity provides no such data structure.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static (Polygon4 middle1, Polygon4 middle2) ToMiddleRectangles(this Bounds bounds)
		{
			float x = bounds.extents.x, y = bounds.extents.y, z = bounds.extents.z;

			Vector3 topLeftFront = new Vector3(-x, y, z);
			Vector3 topLeftBack = new Vector3(-x, y, -z);
			Vector3 topRightBack = new Vector3(x, y, -z);
			Vector3 topRightFront = new Vector3(x, y, z);

			Vector3 bottomLeftFront = new Vector3(-x, -y, z);
			Vector3 bottomLeftBack = new Vector3(-x, -y, -z);
			Vector3 bottomRightBack = new Vector3(x, -y, -z);
			Vector3 bottomRightFront = new Vector3(x, -y, z);

			// This is the vertical quad through the center that lies in the x-y plane, at z = 0
			// before the shift.
			Polygon4 side1 = new Polygon4(
				(topLeftFront + topLeftBack) / 2,
				(topRightBack + topRightFront) / 2,
				(bottomRightBack + bottomRightFront) / 2,
				(bottomLeftFront + bottomLeftBack) / 2
			);
			side1.Translate(bounds.center);

			// This is the vertical quad through the center that lies in the y-z plane, at x = 0
			// before the shift.
			Polygon4 side2 = new Polygon4(
				(topLeftFront + topRightFront) / 2,
				(topLeftBack + topRightBack) / 2,
				(bottomLeftBack + bottomRightBack) / 2,
				(bottomLeftFront + bottomRightFront) / 2
			);
			side2.Translate(bounds.center);

			return (side1, side2);
		}


		/// <summary>
		/// This returns only the front face, at +z. Points run clockwise from the top-left.
		/// </summary>
		public static Polygon4 ToOuterRectangle(this Bounds bounds)
		{
			float x = bounds.extents.x, y = bounds.extents.y, z = bounds.extents.z;

			Polygon4 front = new Polygon4(
				new Vector3(-x, y, z),
				new Vector3(x, y, z),
				new Vector3(x, -y, z),
				new Vector3(-x, -y, z)
			);
			front.Translate(bounds.center);
			return front;
		}
	}
}
