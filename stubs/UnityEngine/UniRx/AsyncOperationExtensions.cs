// Stand-in for UniRx's AsyncOperationExtensions.AsAsyncOperationObservable.
using System;
using UnityEngine;

namespace UniRx
{
    public static class AsyncOperationExtensions
    {
        /// <summary>
        /// Polls the operation every frame (after Update), reporting its progress; once it is done,
        /// emits the operation itself and completes.
        /// </summary>
        public static IObservable<T> AsAsyncOperationObservable<T>(this T asyncOperation,
            IProgress<float> progress = null)
            where T : AsyncOperation
        {
            if (asyncOperation == null)
            {
                throw new ArgumentNullException(nameof(asyncOperation));
            }

            return Observable.Create<T>(observer => MainThreadDispatcher.AddPoll(() =>
            {
                progress?.Report(asyncOperation.progress);
                if (!asyncOperation.isDone)
                {
                    return true;
                }

                observer.OnNext(asyncOperation);
                observer.OnCompleted();
                return false;
            }));
        }
    }
}
