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
			// Steps of 360 are taken until the value is in range. For example, -800 becomes -80
			// and 400 becomes 40.
			while (degrees < -360)
				degrees += 360;
			while (degrees > 360)
				degrees -= 360;
			return degrees;
		}
	}
}
