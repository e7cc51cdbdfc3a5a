/*
 * Declares one asynchronous entry point that starts periodic update checking, with a cancellation
 * token for the caller to end it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ApplicationUpdate.Private
{
    /// <summary>
    /// Implemented by PeriodicUpdateChecker.
    /// </summary>
    internal interface IPeriodicUpdateChecker
    {
        Task StartAsync(CancellationToken ct);
    }
}
