// Stand-in for the maker's Telvonex.Core library (not part of this commit): runs blocking work on a
// thread of its own rather than on the thread pool, and counts those threads for the diagnostics.
namespace Telvonex.Core.Threading
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public static class LongRunningTask
    {
        private static int currentTaskCount;
        private static int peakTaskCount;

        /// <summary>
        /// The work running now.
        /// </summary>
        public static int CurrentTaskCount => Volatile.Read(ref currentTaskCount);

        /// <summary>
        /// The most work that ran at once since the start.
        /// </summary>
        public static int PeakTaskCount => Volatile.Read(ref peakTaskCount);

        public static Task Run(Action action, CancellationToken ct = default)
        {
            return Run<object>(
                () =>
                {
                    action();
                    return null;
                },
                ct);
        }

        public static Task<T> Run<T>(Func<T> function, CancellationToken ct = default)
        {
            return Task.Factory.StartNew(
                () =>
                {
                    int count = Interlocked.Increment(ref currentTaskCount);
                    int peak;
                    while (count > (peak = Volatile.Read(ref peakTaskCount)) && Interlocked.CompareExchange(ref peakTaskCount, count, peak) != peak)
                    {
                    }

                    try
                    {
                        return function();
                    }
                    finally
                    {
                        Interlocked.Decrement(ref currentTaskCount);
                    }
                },
                ct,
                TaskCreationOptions.LongRunning,
                TaskScheduler.Default);
        }
    }
}
