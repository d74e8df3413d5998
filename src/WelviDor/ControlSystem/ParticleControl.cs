/*
 * Ties the ParticleSystem on the same GameObject to the control lifecycle. Run plays it together
 * with its children when the control can run, and Stop halts emission and clears live particles
 * before the base stop.
 */
using WelviDor.Data;
using WelviDor.Data.Asset;
using WelviDor.Data.Properties;
using WelviDor.Data.ValueSets;
using WelviDor.Object;
using UnityEngine;

namespace WelviDor.ControlSystem
{
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleControl : GameObjectControl
	{
		ParticleSystem m_particle;

		public ParticleSystem particle
		{
			get
			{
				// The component is fetched lazily, and Unity's bool check fetches it again if the
				// cached one was destroyed.
				if (!m_particle)
					m_particle = GetComponent<ParticleSystem>();

				return m_particle;
			}
		}

		public ParticleProperties particleProperties => m_data.properties as ParticleProperties;

		public ParticleControl()
		{
			Initialize<ParticleProperties>();
		}

		#region Event Handler

		public override void Run()
		{
			base.Run();

			if (!CanRun()) return; // cannot run
			particle.Play(true);
		}

		public override void Stop()
		{
			particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
			base.Stop();
		}

		#endregion
	}
}
