// Stand-in for UniRx's DisposableExtensions.AddTo.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class DisposableExtensions
    {
        /// <summary>Adds the disposable to <paramref name="container"/> and returns it.</summary>
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container)
            where T : IDisposable
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }

            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            container.Add(disposable);
            return disposable;
        }

        /// <summary>
        /// Disposes the disposable once <paramref name="gameObjectComponent"/> (or its GameObject) is
        /// destroyed; at once when it already is.
        /// </summary>
        public static T AddTo<T>(this T disposable, Component gameObjectComponent)
            where T : IDisposable
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }

            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }

            MainThreadDispatcher.DisposeWhenDestroyed(gameObjectComponent, disposable);
            return disposable;
        }
    }
}
