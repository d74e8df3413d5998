// Stand-in for UniRx's Observable (Start, CatchIgnore, TakeWhile).
using System;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>
        /// Cold: each Subscribe schedules <paramref name="action"/> on the main thread for a later frame;
        /// then Unit and completion follow, or OnError with what the action threw. Disposing the
        /// subscription first cancels the run.
        /// </summary>
        public static IObservable<Unit> Start(Action action, IScheduler scheduler)
        {
            return Start(action, TimeSpan.Zero, scheduler);
        }

        /// <summary>
        /// As <see cref="Start(Action, IScheduler)"/>, run once <paramref name="timeSpan"/> of game time
        /// has passed since Subscribe (and never in the subscribing frame).
        /// </summary>
        public static IObservable<Unit> Start(Action action, TimeSpan timeSpan, IScheduler scheduler)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var mainThread = ToMainThread(scheduler);
            return Create<Unit>(observer => mainThread.Schedule(timeSpan, () =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    observer.OnError(ex);
                    return;
                }

                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }));
        }

        /// <summary>
        /// Swallows an error of type <typeparamref name="TException"/> (or derived): calls
        /// <paramref name="errorAction"/>, then completes without a value. Other errors pass on.
        /// </summary>
        public static IObservable<TSource> CatchIgnore<TSource, TException>(this IObservable<TSource> source,
            Action<TException> errorAction)
            where TException : Exception
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (errorAction == null)
            {
                throw new ArgumentNullException(nameof(errorAction));
            }

            return Create<TSource>(observer => source.Subscribe(new AnonymousObserver<TSource>(
                observer.OnNext,
                error =>
                {
                    if (error is TException caught)
                    {
                        try
                        {
                            errorAction(caught);
                        }
                        catch (Exception handlerError)
                        {
                            observer.OnError(handlerError);
                            return;
                        }

                        observer.OnCompleted();
                    }
                    else
                    {
                        observer.OnError(error);
                    }
                },
                observer.OnCompleted)));
        }

        /// <summary>
        /// Passes values on while <paramref name="predicate"/> holds; the first value failing it
        /// completes the stream (and unsubscribes from the source).
        /// </summary>
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            return Create<T>(observer => source.Subscribe(new AnonymousObserver<T>(
                value =>
                {
                    bool keep;
                    try
                    {
                        keep = predicate(value);
                    }
                    catch (Exception ex)
                    {
                        observer.OnError(ex);
                        return;
                    }

                    if (keep)
                    {
                        observer.OnNext(value);
                    }
                    else
                    {
                        observer.OnCompleted();
                    }
                },
                observer.OnError,
                observer.OnCompleted)));
        }

        /// <summary>
        /// Builds an observable from a subscribe function (for the other UniRx stand-ins, e.g. a web
        /// request observable). The observer given to <paramref name="subscribe"/> ignores anything after
        /// its first OnError/OnCompleted or after the subscription is disposed; the returned
        /// IDisposable is disposed then.
        /// </summary>
        internal static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            if (subscribe == null)
            {
                throw new ArgumentNullException(nameof(subscribe));
            }

            return new AnonymousObservable<T>(subscribe);
        }

        private static MainThreadScheduler ToMainThread(IScheduler scheduler)
        {
            if (scheduler == null)
            {
                throw new ArgumentNullException(nameof(scheduler));
            }

            if (scheduler is MainThreadScheduler mainThread)
            {
                return mainThread;
            }

            throw new NotSupportedException("Only Scheduler.MainThread is available.");
        }
    }
}
