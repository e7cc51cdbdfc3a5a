using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// Creates device discovery data of uPnP devices.
    /// </summary>
    internal interface ISsdpDeviceFactory
    {
        /// <summary>
        /// Asynchronously create the <see cref="DiscoveredSsdpDevice"/> for the passed url if
        /// possible, otherwise <see langword="null"/>.
        /// </summary>
        /// <param name="location">Announement package LOCATION header to request uPnP xml device description.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>Task ASYNC awaitable <see cref="DiscoveredSsdpDevice"/>.</returns>
        Task<DiscoveredSsdpDevice> GetSsdpDeviceAsync(string location, CancellationToken ct);
    }
}
