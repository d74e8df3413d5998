using UnityEngine;

namespace UnityEngine
{
	/// <summary>
	/// Transform extension methods including Set and SetLocal and returning TransformData structures for each method.
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// Returns the world space position, localScale, and rotation.
		/// </summary>
		/// <param name="transform"></param>
		/// <returns></returns>
		public static TransformData GetData(this Transform transform)
		{
			// Position and rotation are in world space but scale is local, so Set reproduces this
			// only under an unchanged parent.
			return new TransformData(
				transform.position,
				transform.localScale,
				transform.eulerAngles
			);
		}

		/// <summary>
		/// Returns the local position, localScale, and rotation.
		/// </summary>
		/// <param name="transform"></param>
		/// <returns></returns>
		public static TransformData GetLocalData(this Transform transform)
		{
			// Every value here is local, so SetLocal restores it exactly under any parent.
			return new TransformData(
				transform.localPosition,
				transform.localScale,
				transform.localEulerAngles
			);
		}

		/// <summary>
		/// Sets the world space position, localScale, and rotation.
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="data"></param>
		public static void Set(this Transform transform, TransformData data)
        {
			// Position is applied before rotation. Scale is set locally, because lossyScale cannot
			// be assigned.
			transform.position = data.position;
			transform.localScale = data.scale;
			// Assigning Euler angles goes through a quaternion, so reading them back may give
			// different but equivalent angles.
			transform.eulerAngles = data.rotation;
        }

		/// <summary>
		/// Sets the local position, localScale, and rotation.
		/// </summary>
		/// <param name="transform"></param>
		/// <param name="data"></param>
		public static void SetLocal(this Transform transform, TransformData data)
		{
			transform.localPosition = data.position;
			transform.localScale = data.scale;
			transform.localEulerAngles = data.rotation;
		}
	}
}
