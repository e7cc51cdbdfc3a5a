using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.OfflineMode.Private
{
    /// <summary>
    /// Service deals with the initialization of an offline session and the adaption of the user experience.
    /// </summary>
    /// <remarks>If sites have exactly the same name, the one first retrieved from cache or new offline call is currently used.</remarks>
    internal interface IStartOfflineModeSessionService
    {
        /// <summary>
        /// Starts a session for one site; when site names are the same, the first one found is
        /// used.
        /// </summary>
        Task StartAsync(OfflineSite offlineSite, CancellationToken ct);
    }
}
