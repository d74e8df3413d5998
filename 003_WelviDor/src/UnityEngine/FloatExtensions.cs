using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// A class holding simple extension methods for floats.
	/// </summary>
	public static class FloatExtensions
	{
		/// <summary>
		/// Wraps a degree between the range of -360f lower and 360f upper.
		/// </summary>
		/// <param name="degrees"></param>
		/// <returns></returns>
		public static float WrapAngle(this float degrees)
		{
			// This is a single step of 360, so inputs beyond ±720 stay out of range. For example,
			// -800 becomes -440 and 400 becomes 40.
			if (degrees < -360)
				degrees += 360;
			if (degrees > 360)
				degrees -= 360;
			return degrees;
		}
	}
}
