/*
 * Provides awaitable and blocking delays, where the blocking form can be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Common.Delay.Private
{
    internal class DelayService : IDelayService
    {
        public Task WaitAsync(TimeSpan time)
        {
            return Task.Delay(time);
        }

        public Task WaitAsync(TimeSpan time, CancellationToken ct)
        {
            return Task.Delay(time, ct);
        }

        public void Wait(TimeSpan time, CancellationToken ct)
        {
            // Sleeping in slices of at most 1000 ms means cancellation is noticed within about a
            // second and returns quietly with no exception; 2500 ms sleeps 1000, 1000, then 500,
            // and anything under 1 ms truncates to 0 and skips the loop.
            int milliScondsLeftToDelay = (int) time.TotalMilliseconds;
            while (!ct.IsCancellationRequested && milliScondsLeftToDelay > 0)
            {
                int delayMilliseconds = Math.Min(milliScondsLeftToDelay, 1000);
                Thread.Sleep(delayMilliseconds);
                milliScondsLeftToDelay -= delayMilliseconds;
            }
        }
    }
}
