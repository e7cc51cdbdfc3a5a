using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery
{
    /// <summary>
    /// Searches the network for devices following the SSDP protocol / uPnP standard.
    /// </summary>
    internal interface ISsdpService
    {
        /// <summary>
        /// Asynchronous task sending out UDP requests searching for Device announcement responses on all connected IPv4 interface.
        /// Interface Endpoint IPs are possibly taken as the responding device endpoint.
        /// </summary>
        /// <param name="progress">An action to be invoked when a device is found.</param>
        /// <param name="searchOptions">The device search options.</param>
        /// <param name="ct">Cancellation Token, supports cancellation of searching.</param>
        Task SearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> searchOptions, CancellationToken ct);
    }
}
