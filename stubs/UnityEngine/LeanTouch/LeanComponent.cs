// Shared part of the Lean Touch component stand-ins (not a Lean Touch type): the list of enabled instances each keeps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// Keeps the enabled instances of T in enable order, and registers the LeanTouch frame tick
    /// before any is used. Public only because the components deriving from it are; nothing
    /// outside this assembly can derive from it.
    /// </summary>
    public abstract class LeanComponent<T> : MonoBehaviour where T : LeanComponent<T>
    {
        internal static readonly List<T> Instances = new List<T>();

        static LeanComponent()
        {
            LeanTouch.EnsureSystem();
        }

        private protected LeanComponent()
        {
        }

        /// <summary>
        /// Calls raise on each active and enabled instance (over a copy of the list); one that
        /// throws is logged and the rest still run.
        /// </summary>
        internal static void RaiseAll(Action<T> raise)
        {
            foreach (T component in Instances.ToArray())
            {
                if (component && component.isActiveAndEnabled)
                    LeanTouch.Safe(() => raise(component));
            }
        }

        private void OnEnable()
        {
            if (!Instances.Contains((T)this))
                Instances.Add((T)this);
        }

        private void OnDisable()
        {
            Instances.Remove((T)this);
        }

        private void OnDestroy()
        {
            Instances.Remove((T)this);
        }
    }
}
