// Stand-in for UniRx.Toolkit's ObjectPool<T>, a pool of components reused through Rent and Return.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    /// <summary>
    /// Keeps returned instances and hands them out again before creating new ones.
    /// </summary>
    public abstract class ObjectPool<T> where T : Component
    {
        private readonly Queue<T> idle = new Queue<T>();

        /// <summary>Makes a new instance when none is waiting in the pool.</summary>
        protected abstract T CreateInstance();

        /// <summary>Called on every instance Rent hands out, new or reused. The default activates it.</summary>
        protected virtual void OnBeforeRent(T instance)
        {
            instance.gameObject.SetActive(true);
        }

        /// <summary>Called when an instance comes back. The default deactivates it.</summary>
        protected virtual void OnBeforeReturn(T instance)
        {
            instance.gameObject.SetActive(false);
        }

        /// <summary>Called on every kept instance by Clear. The default destroys its GameObject.</summary>
        protected virtual void OnClear(T instance)
        {
            if (instance != null)
            {
                UnityEngine.Object.Destroy(instance.gameObject);
            }
        }

        /// <summary>
        /// A kept instance (oldest first, skipping destroyed ones) or a new one from CreateInstance;
        /// OnBeforeRent runs on it either way.
        /// </summary>
        public T Rent()
        {
            T instance = null;
            while (idle.Count > 0 && instance == null)
            {
                instance = idle.Dequeue();
            }

            if (instance == null)
            {
                instance = CreateInstance();
            }

            OnBeforeRent(instance);
            return instance;
        }

        /// <summary>Runs OnBeforeReturn and keeps the instance for a later Rent.</summary>
        public void Return(T instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            OnBeforeReturn(instance);
            idle.Enqueue(instance);
        }

        /// <summary>Runs OnClear on every kept instance and empties the pool.</summary>
        public void Clear()
        {
            while (idle.Count > 0)
            {
                OnClear(idle.Dequeue());
            }
        }
    }
}
