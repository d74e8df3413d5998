/*
 * Once per frame after movement, sets a "_Fader" float on each tracked ModelControl's material
 * from its distance to this object; models not nearer than maxClip are skipped and keep their last
 * value.
 */
using UnityEngine;
using System.Collections.Generic;
using WelviDor.ControlSystem;

namespace WelviDor
{
	public class CameraFader : MonoBehaviour
	{
		[SerializeField] float minClip = 0.5f;
		[SerializeField] float maxClip = 2.0f;

		[SerializeField] List<ModelControl> models = new List<ModelControl>();

		Vector2 sqrdist;

		bool InRange(ModelControl first, ModelControl other, float distance)
		{
			return (first.transform.position - other.transform.position).sqrMagnitude < distance * distance;
		}

		bool InRange(ModelControl target, float distance)
		{
			return (transform.position - target.transform.position).sqrMagnitude < distance * distance;
		}

		void Start()
		{
			models.AddRange(FindObjectsOfType<ModelControl>());
			sqrdist = new Vector2(minClip * minClip, maxClip * maxClip);
		}

		void LateUpdate()
		{
			foreach (var model in models)
			{
				if (InRange(model, maxClip))
				{
					// The blend uses squared distances: with 0.5 and 2.0, sqrdist is (0.25, 4), so
					// a model 1 unit away gets (1 − 0.25) / 3.75 = 0.2.
					float d = Mathf.InverseLerp(sqrdist.x, sqrdist.y, (model.transform.position - transform.position).sqrMagnitude);
					model.renderer.material.SetFloat("_Fader", d);
				}
			}
		}
	}
}
