using UnityEngine;

namespace UnityEngine
{
	public static class Vector2Extensions
	{
		public static Vector2 WrapAngles(this Vector2 angles)
		{
			// Each axis is wrapped into -360 to 360. See FloatExtensions.WrapAngle.
			angles.x = angles.x.WrapAngle();
			angles.y = angles.y.WrapAngle();
			return angles;
		}

		/// <summary>
		/// Turns a RectTransform pivot (0 to 1) into the rect centre's offset from that pivot in
		/// units of the rect size; pivot (0, 1) gives (0.5, -0.5).
		/// </summary>
		public static Vector2 ToCenterPivot(this Vector2 pivot)
		{
			return new Vector2(0.5f - pivot.x, 0.5f - pivot.y);
		}
	}
}
