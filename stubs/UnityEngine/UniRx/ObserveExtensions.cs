// Stand-in for UniRx's ObserveExtensions.ObserveEveryValueChanged and its FrameCountType.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>When a per-frame poll runs. Only the Update-phase poll exists here.</summary>
    public enum FrameCountType
    {
        Update
    }

    public static class ObserveExtensions
    {
        /// <summary>
        /// Emits the selected value at once on Subscribe, then polls it every frame (after Update)
        /// and emits it whenever it differs (EqualityComparer.Default) from the last one emitted.
        /// Completes when <paramref name="source"/> is a Unity object that has been destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source,
            Func<TSource, TProperty> propertySelector, FrameCountType frameCountType = FrameCountType.Update,
            bool fastDestroyCheck = false)
            where TSource : class
        {
            if (propertySelector == null)
            {
                throw new ArgumentNullException(nameof(propertySelector));
            }

            return Observable.Create<TProperty>(observer =>
            {
                if (IsGone(source))
                {
                    observer.OnCompleted();
                    return EmptyDisposable.Instance;
                }

                TProperty last;
                try
                {
                    last = propertySelector(source);
                }
                catch (Exception ex)
                {
                    observer.OnError(ex);
                    return EmptyDisposable.Instance;
                }

                observer.OnNext(last);
                var comparer = EqualityComparer<TProperty>.Default;
                return MainThreadDispatcher.AddPoll(() =>
                {
                    if (IsGone(source))
                    {
                        observer.OnCompleted();
                        return false;
                    }

                    TProperty current;
                    try
                    {
                        current = propertySelector(source);
                    }
                    catch (Exception ex)
                    {
                        observer.OnError(ex);
                        return false;
                    }

                    if (!comparer.Equals(last, current))
                    {
                        last = current;
                        observer.OnNext(current);
                    }

                    return true;
                });
            });
        }

        /// <summary>Null, or a destroyed Unity object (fake-null).</summary>
        private static bool IsGone(object source)
        {
            if (source == null)
            {
                return true;
            }

            return source is UnityEngine.Object unityObject && unityObject == null;
        }
    }
}
