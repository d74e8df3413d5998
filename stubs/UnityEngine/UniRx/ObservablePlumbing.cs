// Stand-in for UniRx's internal observable plumbing (anonymous observables, observers, disposables).
using System;

namespace UniRx
{
    /// <summary>
    /// An observable built from a subscribe function. Every subscriber is wrapped in a
    /// <see cref="Sink{T}"/>, so it sees at most one OnError/OnCompleted and nothing after it or after
    /// Dispose.
    /// </summary>
    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        internal AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null)
            {
                throw new ArgumentNullException(nameof(observer));
            }

            var sink = new Sink<T>(observer);
            sink.SetUpstream(subscribe(sink));
            return sink;
        }
    }

    /// <summary>
    /// Stands between one subscriber and its source: stops after the first terminal message and
    /// releases the source's resource when it stops or is disposed.
    /// </summary>
    internal sealed class Sink<T> : IObserver<T>, IDisposable
    {
        private readonly IObserver<T> downstream;
        private IDisposable upstream;
        private bool stopped;
        private bool disposed;

        internal Sink(IObserver<T> downstream)
        {
            this.downstream = downstream;
        }

        internal void SetUpstream(IDisposable resource)
        {
            if (disposed)
            {
                resource?.Dispose();
            }
            else
            {
                upstream = resource;
            }
        }

        public void OnNext(T value)
        {
            if (!stopped)
            {
                downstream.OnNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
            {
                return;
            }

            stopped = true;
            try
            {
                downstream.OnError(error);
            }
            finally
            {
                Dispose();
            }
        }

        public void OnCompleted()
        {
            if (stopped)
            {
                return;
            }

            stopped = true;
            try
            {
                downstream.OnCompleted();
            }
            finally
            {
                Dispose();
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            stopped = true;
            var resource = upstream;
            upstream = null;
            resource?.Dispose();
        }
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;

        internal AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) => onNext(value);

        public void OnError(Exception error) => onError(error);

        public void OnCompleted() => onCompleted();
    }

    /// <summary>Runs an action once, on the first Dispose.</summary>
    internal sealed class ActionDisposable : IDisposable
    {
        private Action action;

        internal ActionDisposable(Action action)
        {
            this.action = action;
        }

        public void Dispose()
        {
            var a = action;
            action = null;
            a?.Invoke();
        }
    }

    internal sealed class EmptyDisposable : IDisposable
    {
        internal static readonly EmptyDisposable Instance = new EmptyDisposable();

        public void Dispose()
        {
        }
    }
}
