using System.Threading.Tasks;
using System.Threading;
using System;

namespace CameraCompanion.Common.Delay
{
    /// <summary>
    /// Waits behind an interface so delays can be replaced in tests; the cancellable forms stop
    /// early when the token is cancelled.
    /// </summary>
    public interface IDelayService
    {
        /// <summary>
        /// Wait the specific time asynchronously.
        /// </summary>
        /// <param name="time">Time to wait.</param>
        /// <returns>Awaitable task.</returns>
        Task WaitAsync(TimeSpan time);

        /// <summary>
        /// Wait the specific time asynchronously.
        /// </summary>
        /// <param name="time">Time to wait.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>Awaitable task.</returns>
        Task WaitAsync(TimeSpan time, CancellationToken ct);

        /// <summary>
        /// Waits the specified time.
        /// </summary>
        /// <param name="time">Specified time.</param>
        /// <param name="ct">Cancellation token.</param>
        void Wait(TimeSpan time, CancellationToken ct);
    }
}
