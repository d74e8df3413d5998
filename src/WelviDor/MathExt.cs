/*
 * Projects points onto planes or lines that need not pass through the world origin, by shifting
 * into the plane's or line's frame, projecting with Vector3, and shifting back.
 */
using UnityEngine;

namespace WelviDor
{
	static public class MathExt
	{
		static public Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeOrigin, Vector3 planeNormal)
		{
			Vector3 v = vector - planeOrigin;
			Vector3 v2 = Vector3.ProjectOnPlane(v, planeNormal);
			return v2 + planeOrigin;
		}

		static public Vector3 ProjectOnPlane(this Transform transform, Vector3 planeOrigin, Vector3 planeNormal)
		{
			Vector3 v = transform.position - planeOrigin;
			Vector3 v2 = Vector3.ProjectOnPlane(v, planeNormal);
			return v2 + planeOrigin;
		}


		static public Vector3 Project(Vector3 vector, Vector3 origin, Vector3 normal)
		{
			Vector3 v = vector - origin;
			Vector3 v2 = Vector3.Project(v, normal);
			return v2 + origin;
		}

		static public Vector3 Project(this Transform transform, Vector3 origin, Vector3 normal)
		{
			Vector3 v = transform.position - origin;
			Vector3 v2 = Vector3.Project(v, normal);
			return v2 + origin;
		}

		/// <summary>
		/// Projects from onto the vertical line through to, giving (to.x, from.y, to.z); e.g. from
		/// (3, 5, 4) and to (0, 0, 0) yield 5, the XZ distance ignoring height.
		/// </summary>
		static public float HorizontalDistance(Transform from, Transform to)
		{
			Vector3 v = Project(from, to.position, Vector3.up);
			return Vector3.Distance(from.position, v);
		}
	}
}
