// Stand-in for UnityEngine.Events: UnityAction, UnityEventBase, UnityEvent and UnityEvent<T0> (runtime listeners only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Keeps the runtime listeners. They are not serialized, so a copy made by Instantiate starts
    /// with none, as in Unity.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        private List<Delegate> m_Listeners;

        public void RemoveAllListeners()
        {
            m_Listeners?.Clear();
        }

        internal void AddDelegate(Delegate listener)
        {
            if (listener == null)
                return;
            if (m_Listeners == null)
                m_Listeners = new List<Delegate>();
            m_Listeners.Add(listener);
        }

        /// <summary>
        /// Removes every registration of the same method on the same target.
        /// </summary>
        internal void RemoveDelegate(Delegate listener)
        {
            if (listener == null || m_Listeners == null)
                return;
            m_Listeners.RemoveAll(d => d.Equals(listener));
        }

        /// <summary>
        /// The listeners as they are when Invoke starts; changes made by a listener apply to the
        /// next Invoke.
        /// </summary>
        internal Delegate[] Snapshot()
        {
            return m_Listeners == null || m_Listeners.Count == 0 ? Array.Empty<Delegate>() : m_Listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            foreach (Delegate listener in Snapshot())
                ((UnityAction)listener)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        internal UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveDelegate(call);
        }

        internal void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Snapshot())
                ((UnityAction<T0>)listener)(arg0);
        }
    }
}
