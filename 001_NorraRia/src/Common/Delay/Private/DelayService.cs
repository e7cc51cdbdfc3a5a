/*
 * Provides asynchronous waits on Task.Delay and a blocking wait that can be cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Delay.Private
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

    /// <summary>
    /// Sleeps in slices of at most one second, so a cancellation is noticed within about a second,
    /// and it returns quietly instead of throwing. For example, 2.5 s sleeps 1000, 1000 and then
    /// 500 ms.
    /// </summary>
    public void Wait(TimeSpan time, CancellationToken ct)
    {
      var timeLeftMs = (int) time.TotalMilliseconds;
      while (!ct.IsCancellationRequested && timeLeftMs > 0)
      {
        var sleepTimeMs = Math.Min(timeLeftMs, 1000);
        Thread.Sleep(sleepTimeMs);
        timeLeftMs -= sleepTimeMs;
      }
    }
  }
}
