/*
 * Abstracts waiting for a time span, asynchronously with or without cancellation, or synchronously
 * with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Common.Delay
{
    public interface IDelayService
    {
        Task WaitAsync(TimeSpan time);

        Task WaitAsync(TimeSpan time, CancellationToken ct);

        void Wait(TimeSpan time, CancellationToken ct);
    }
}
