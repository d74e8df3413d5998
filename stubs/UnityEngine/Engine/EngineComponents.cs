// Stand-in for the part of Unity's player loop that advances audio, animation and async operations.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One per-frame tick (after Update) for the engine components that move with time: playing
    /// audio sources, playing animations and pending async operations. Components join the list
    /// when they start playing and leave it when they stop or are destroyed.
    /// </summary>
    internal static class EngineComponents
    {
        internal interface ITicking
        {
            /// <summary>Advances by dt seconds; returns false to leave the tick list.</summary>
            bool Tick(float dt);
        }

        private static readonly List<ITicking> s_ticking = new List<ITicking>();

        static EngineComponents()
        {
            EngineLoop.AddSystem(FramePhase.AfterUpdate, TickAll);
            EngineLoop.Resetting += () => s_ticking.Clear();
        }

        internal static void Add(ITicking item)
        {
            if (!s_ticking.Contains(item))
                s_ticking.Add(item);
        }

        private static void TickAll()
        {
            float dt = Time.deltaTime;
            foreach (ITicking item in s_ticking.ToArray())
            {
                bool keep;
                try
                {
                    keep = item.Tick(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    keep = false;
                }
                if (!keep)
                    s_ticking.Remove(item);
            }
        }
    }
}
