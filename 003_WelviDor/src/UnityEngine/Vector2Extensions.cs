using UnityEngine;

namespace UnityEngine
{
	public static class Vector2Extensions
	{
		public static Vector2 WrapAngles(this Vector2 angles)
		{
			// Each axis is wrapped by a single step of 360. See FloatExtensions.WrapAngle.
			angles.x = angles.x.WrapAngle();
			angles.y = angles.y.WrapAngle();
			return angles;
		}
	}
}
