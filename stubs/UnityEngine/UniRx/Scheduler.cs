// Stand-in for UniRx's IScheduler and Scheduler.MainThread (work run by the frame loop).
using System;

namespace UniRx
{
    /// <summary>
    /// Where scheduled work runs. The only scheduler here is <see cref="Scheduler.MainThread"/>.
    /// </summary>
    public interface IScheduler
    {
    }

    public static class Scheduler
    {
        private static readonly IScheduler mainThread = new MainThreadScheduler();

        /// <summary>
        /// Runs work on the main thread from the frame loop, never during the call that schedules it.
        /// </summary>
        public static IScheduler MainThread => mainThread;
    }

    /// <summary>
    /// Queues work on MainThreadDispatcher's timer list; see MainThreadDispatcher.Schedule.
    /// </summary>
    internal sealed class MainThreadScheduler : IScheduler
    {
        internal IDisposable Schedule(TimeSpan delay, Action action) => MainThreadDispatcher.Schedule(delay, action);
    }
}
