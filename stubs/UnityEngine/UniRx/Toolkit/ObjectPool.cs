// Stand-in for UniRx.Toolkit's ObjectPool<T>: the overridable hooks of a pool of components (nothing rents from it here).
using UnityEngine;

namespace UniRx.Toolkit
{
    /// <summary>
    /// The game's SceneUIPool overrides these hooks but is never made, so no Rent or Return is called.
    /// </summary>
    public abstract class ObjectPool<T> where T : Component
    {
        /// <summary>Makes a new instance when none is waiting in the pool.</summary>
        protected abstract T CreateInstance();

        /// <summary>Called on every instance Rent hands out, new or reused.</summary>
        protected virtual void OnBeforeRent(T instance)
        {
        }

        /// <summary>Called when an instance comes back.</summary>
        protected virtual void OnBeforeReturn(T instance)
        {
        }
    }
}
