// Stand-in for Unity's UnityEngine.Playables.Playable and PlayableExtensions.SetTime.
using System;

namespace UnityEngine.Playables
{
    /// <summary>A handle to a playable's local time (nothing plays).</summary>
    public struct Playable
    {
        private sealed class Handle
        {
            internal double time;
        }

        private Handle m_Handle;

        /// <summary>Host factory: a valid playable at time 0.</summary>
        internal static Playable Create()
        {
            return new Playable { m_Handle = new Handle() };
        }

        internal bool IsValid()
        {
            return m_Handle != null;
        }

        internal double time
        {
            get { return m_Handle == null ? 0d : m_Handle.time; }
            set
            {
                if (m_Handle != null)
                    m_Handle.time = value;
            }
        }
    }

    public static class PlayableExtensions
    {
        /// <summary>Sets the local time of a valid playable; a default (invalid) one is left as is.</summary>
        public static void SetTime<U>(this U playable, double value) where U : struct
        {
            if ((object)playable is Playable p)
                p.time = value;
        }
    }
}
