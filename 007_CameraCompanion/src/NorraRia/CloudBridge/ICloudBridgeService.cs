/*
 * Asynchronous, cancellable operations on the cloud bridge. They cover its overall configuration,
 * its access token, and the set of devices it holds, which callers can read, extend one device at
 * a time or empty.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// Implemented by OfflineCloudBridgeService.
    /// </summary>
    internal interface ICloudBridgeService
    {
        Task<bool> ConfigureCloudBridgeAsync(CancellationToken ct = default);

        Task<IReadOnlyList<CloudBridgeDevice>> GetDeviceConfigurationsAsync(CancellationToken ct);

        /// <summary>
        /// A device is added under its serial number together with agent, device and folder ids;
        /// deleting it needs only the serial number.
        /// </summary>
        Task AddDeviceAsync(string agentId, SerialNumber serialNumber, string deviceId, string folderId, CancellationToken ct);

        Task DeleteDeviceAsync(SerialNumber serialNumber, CancellationToken ct);

        Task RemoveAllDevicesAsync(CancellationToken ct);

        Task<bool> UpdateAccessTokenAsync(string accessToken, CancellationToken ct = default);
    }
}
