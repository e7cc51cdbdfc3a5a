using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour
{
    /// <summary>
    /// Sends UDP broadcasts to detect devices and parses the responses.
    /// </summary>
    internal interface IBonjourService
    {
        /// <summary>
        /// Sends out Bonjour queries and handles responses.
        /// </summary>
        /// <param name="progress">An action to be invoked when a device is found.</param>
        /// <param name="deviceTypes">Device types to search for.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task SearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> deviceTypes, CancellationToken ct);
    }
}
