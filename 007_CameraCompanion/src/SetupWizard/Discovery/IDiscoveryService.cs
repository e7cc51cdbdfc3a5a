using System;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// The Action callbacks fire once for each device as it is found, before the returned task
    /// completes; with no timeout, TryFindDeviceAsync runs until the token is cancelled and returns
    /// null if the device is not found.
    /// </summary>
    public interface IDiscoveryService
    {
        /// <summary>
        /// Finds devices on the bonjour network.
        /// </summary>
        /// <param name="deviceFoundAction">The action to invoke when a device is discovered.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task GetDevicesAsync(Action<DiscoveredDevice> deviceFoundAction, CancellationToken ct);

        /// <summary>
        /// Finds NVR devices on the network.
        /// </summary>
        /// <param name="progress">The action to invoke when a device is discovered.</param>
        /// <param name="discoveryTypes">The discovery types (zero conf or uPnP).</param>
        /// <param name="ct">Cancellation Token.</param>
        Task GetNvrDevicesAsync(Action<DiscoveredDevice> progress, DiscoveryTypes discoveryTypes, CancellationToken ct);

        /// <summary>
        /// Attempts to find a specific device.
        /// </summary>
        /// <param name="serialNumber">The discovery ids.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <param name="timeout">The timeout. If omitted, the discovery will be run until cancellation.</param>
        /// <returns>The device if it was found; otherwise null.</returns>
        Task<DiscoveredDevice> TryFindDeviceAsync(SerialNumber serialNumber, CancellationToken ct, TimeSpan? timeout = null);
    }
}
