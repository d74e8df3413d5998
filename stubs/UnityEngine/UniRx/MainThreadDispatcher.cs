// Stand-in for UniRx's MainThreadDispatcher: main-thread timers, coroutines and micro-coroutines run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    /// <summary>
    /// Runs UniRx's main-thread work once per frame in the AfterUpdate phase, in this order:
    /// destroy watches of AddTo(Component), scheduled actions (Observable.Start), micro-coroutines,
    /// then polls (ObserveEveryValueChanged, AsAsyncOperationObservable).
    /// </summary>
    public static class MainThreadDispatcher
    {
        /// <summary>
        /// Game time is a float that grows by frame steps; a delay counts as passed when at most this
        /// much (seconds) is missing, so a delay of exactly N frames is not pushed to frame N+1 by
        /// rounding.
        /// </summary>
        private const double TimeTolerance = 1e-4;

        private static readonly List<DestroyWatch> destroyWatches = new List<DestroyWatch>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<MicroCoroutine> microCoroutines = new List<MicroCoroutine>();
        private static readonly List<Poll> polls = new List<Poll>();

        /// <summary>Bumped by Reset so a tick in progress stops touching cleared state.</summary>
        private static int generation;

        static MainThreadDispatcher()
        {
            EngineLoop.AddSystem(FramePhase.AfterUpdate, Tick);
            EngineLoop.Resetting += ClearAll;
        }

        /// <summary>
        /// Starts a coroutine owned by no object (it survives scene objects being destroyed): it runs to
        /// its first yield at once, then resumes once per frame like a MonoBehaviour coroutine.
        /// </summary>
        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }

            return EngineLoop.StartCoroutine(routine, null);
        }

        /// <summary>
        /// Queues a light coroutine: its first step runs in the next frame (after Update), then one
        /// step per frame until it ends. Yield null to wait a frame; a yielded IEnumerator runs nested.
        /// </summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }

            microCoroutines.Add(new MicroCoroutine(routine, EngineLoop.frameCount));
        }

        /// <summary>
        /// Runs <paramref name="action"/> in the AfterUpdate phase of a later frame, once
        /// <paramref name="delay"/> of game time has passed. Disposing the result first cancels it.
        /// </summary>
        internal static IDisposable Schedule(TimeSpan delay, Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            double seconds = Math.Max(0.0, delay.TotalSeconds);
            var timer = new Timer(action, EngineLoop.frameCount, EngineLoop.time, seconds);
            timers.Add(timer);
            return timer;
        }

        /// <summary>
        /// Calls <paramref name="step"/> every frame (AfterUpdate phase, starting with the current
        /// frame's if it has not run yet) until it returns false, throws, or the result is disposed.
        /// </summary>
        internal static IDisposable AddPoll(Func<bool> step)
        {
            if (step == null)
            {
                throw new ArgumentNullException(nameof(step));
            }

            var poll = new Poll(step);
            polls.Add(poll);
            return poll;
        }

        /// <summary>
        /// Disposes <paramref name="disposable"/> in the first tick that finds <paramref name="owner"/>
        /// destroyed (compares equal to null).
        /// </summary>
        internal static void DisposeWhenDestroyed(Component owner, IDisposable disposable)
        {
            destroyWatches.Add(new DestroyWatch(owner, disposable));
        }

        private static void Tick()
        {
            int frame = EngineLoop.frameCount;
            double now = EngineLoop.time;

            Run(destroyWatches, watch =>
            {
                if (watch.owner != null)
                {
                    return true;
                }

                watch.disposable.Dispose();
                return false;
            });

            Run(timers, timer =>
            {
                if (timer.cancelled)
                {
                    return false;
                }

                if (frame <= timer.frame || now - timer.start + TimeTolerance < timer.delay)
                {
                    return true;
                }

                timer.cancelled = true;
                timer.action();
                return false;
            });

            Run(microCoroutines, micro =>
            {
                if (frame <= micro.frame)
                {
                    return true;
                }

                micro.frame = frame;
                return micro.Step();
            });

            Run(polls, poll => !poll.disposed && poll.step() && !poll.disposed);
        }

        /// <summary>
        /// Steps every item that was in <paramref name="list"/> when the call began (items added meanwhile
        /// wait for the next tick); drops those whose step returns false or throws. An exception is
        /// printed like Unity prints one and the other items go on.
        /// </summary>
        private static void Run<T>(List<T> list, Func<T, bool> step) where T : class
        {
            if (list.Count == 0)
            {
                return;
            }

            int startGeneration = generation;
            T[] snapshot = list.ToArray();
            foreach (T item in snapshot)
            {
                if (generation != startGeneration)
                {
                    return;
                }

                bool keep;
                try
                {
                    keep = step(item);
                }
                catch (Exception ex)
                {
                    keep = false;
                    Debug.LogException(ex);
                }

                if (!keep && generation == startGeneration)
                {
                    list.Remove(item);
                }
            }
        }

        private static void ClearAll()
        {
            generation++;
            destroyWatches.Clear();
            timers.Clear();
            microCoroutines.Clear();
            polls.Clear();
        }

        private sealed class Timer : IDisposable
        {
            internal readonly Action action;
            internal readonly int frame;
            internal readonly double start;
            internal readonly double delay;
            internal bool cancelled;

            internal Timer(Action action, int frame, double start, double delay)
            {
                this.action = action;
                this.frame = frame;
                this.start = start;
                this.delay = delay;
            }

            public void Dispose()
            {
                cancelled = true;
            }
        }

        private sealed class Poll : IDisposable
        {
            internal readonly Func<bool> step;
            internal bool disposed;

            internal Poll(Func<bool> step)
            {
                this.step = step;
            }

            public void Dispose()
            {
                disposed = true;
            }
        }

        private sealed class DestroyWatch
        {
            internal readonly Component owner;
            internal readonly IDisposable disposable;

            internal DestroyWatch(Component owner, IDisposable disposable)
            {
                this.owner = owner;
                this.disposable = disposable;
            }
        }

        private sealed class MicroCoroutine
        {
            private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal int frame;

            internal MicroCoroutine(IEnumerator routine, int frame)
            {
                stack.Push(routine);
                this.frame = frame;
            }

            /// <summary>Runs to the next plain yield; false once the outermost enumerator has ended.</summary>
            internal bool Step()
            {
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }

                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }

                    return true;
                }

                return false;
            }
        }
    }
}
