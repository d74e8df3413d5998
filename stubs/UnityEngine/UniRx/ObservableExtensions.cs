// Stand-in for UniRx's ObservableExtensions.Subscribe overloads.
using System;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public static class ObservableExtensions
    {
        /// <summary>
        /// Subscribes ignoring values; an error is rethrown where it is delivered.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return source.Subscribe(new AnonymousObserver<T>(_ => { }, Rethrow, () => { }));
        }

        /// <summary>
        /// Subscribes with a value handler; an error is rethrown where it is delivered.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (onNext == null)
            {
                throw new ArgumentNullException(nameof(onNext));
            }

            return source.Subscribe(new AnonymousObserver<T>(onNext, Rethrow, () => { }));
        }

        private static void Rethrow(Exception error)
        {
            ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
