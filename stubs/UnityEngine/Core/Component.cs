// Stand-in for Unity's Component, Behaviour and MonoBehaviour (lifecycle messages are sent by EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized]
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject?.m_transform; }
        }

        public override string name
        {
            get { return ReferenceEquals(m_gameObject, null) ? base.name : m_gameObject.name; }
            set
            {
                if (ReferenceEquals(m_gameObject, null))
                    base.name = value;
                else
                    m_gameObject.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> results = new List<T>();
            m_gameObject.CollectInChildren(results);
            return results.ToArray();
        }
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;
        [NonSerialized]
        internal bool m_awoken;
        [NonSerialized]
        internal bool m_enableSent;
        [NonSerialized]
        internal bool m_started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_destroyed && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour()
        {
        }

        /// <summary>
        /// Runs to the first yield at once, then resumes once per frame after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This runs the routine even when the GameObject is inactive, and the next frame's
            // tick then drops it, whereas Unity refuses to start a coroutine on an inactive
            // GameObject and logs an error.
            return EngineLoop.StartCoroutine(routine, this);
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly Behaviour owner;
        internal object waitingFor;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine, Behaviour owner)
        {
            stack.Push(routine);
            this.owner = owner;
        }
    }

    /// <summary>
    /// A yield instruction that holds a coroutine while keepWaiting is true.
    /// </summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class TrackedReference
    {
        /// <summary>
        /// This only tests the reference for null, whereas Unity's TrackedReference also counts as
        /// false once its underlying object is gone.
        /// </summary>
        public static implicit operator bool(TrackedReference exists)
        {
            return !ReferenceEquals(exists, null);
        }
    }
}
