using System.Collections.Generic;

namespace WelviDor
{
    /// <summary>
    /// Pool of plain objects, like UniRx.Toolkit.ObjectPool but without its Component constraint:
    /// Rent takes a kept instance or creates one, Return keeps it for the next Rent.
    /// </summary>
    public abstract class GenericPool<T>
    {
        private readonly Stack<T> pool = new Stack<T>();

        protected abstract T CreateInstance();

        protected virtual void OnBeforeReturn(T instance)
        {
        }

        protected virtual void OnClear(T instance)
        {
        }

        public T Rent()
        {
            return pool.Count > 0 ? pool.Pop() : CreateInstance();
        }

        public void Return(T instance)
        {
            OnBeforeReturn(instance);
            pool.Push(instance);
        }

        /// <summary>
        /// Drops every kept instance, each after OnClear.
        /// </summary>
        public void Clear()
        {
            while (pool.Count > 0)
            {
                OnClear(pool.Pop());
            }
        }
    }
}
