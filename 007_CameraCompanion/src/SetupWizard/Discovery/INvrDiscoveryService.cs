using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Refreshes the NVR address caches from a Bonjour discovery run.
    /// </summary>
    public interface INvrDiscoveryService
    {
        /// <summary>
        /// Updates the NVR discovery caches with Bonjour discovered devices.
        /// </summary>
        /// <returns><see cref="Task"/>.</returns>
        Task UpdateCachesWithBonjourDiscoveryAsync(CancellationToken ct);
    }
}
