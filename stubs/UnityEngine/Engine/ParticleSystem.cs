// Stand-in for Unity's ParticleSystem: a playing flag, no particles.
using System;

namespace UnityEngine
{
    /// <summary>Unity's value for the member the game uses.</summary>
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized]
        private bool m_Playing;

        internal bool isPlaying
        {
            get { return m_Playing && !m_destroyed; }
        }

        /// <summary>Starts this system and, with withChildren, every system below it.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.m_Playing = true;
        }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem system in Systems(withChildren))
                system.m_Playing = false;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren)
                return new[] { this };
            // Inactive children are included, as Unity's withChildren does.
            System.Collections.Generic.List<ParticleSystem> found = new System.Collections.Generic.List<ParticleSystem>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect(Transform transform, System.Collections.Generic.List<ParticleSystem> into)
        {
            foreach (Component component in transform.gameObject.components)
            {
                if (component is ParticleSystem system && !system.m_destroyed)
                    into.Add(system);
            }
            foreach (Transform child in transform.children)
                Collect(child, into);
        }
    }
}
