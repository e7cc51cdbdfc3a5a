/*
 * Refreshes the cloud bridge device configuration and returns a tuple: a flag for whether nothing
 * was synced, plus the resulting NorraRiaDeviceInfo list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.NorraRia.Devices;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// Implemented by RefreshCloudBridgeConfigurationService.
    /// </summary>
    internal interface IRefreshCloudBridgeConfigurationService
    {
        Task<(bool nothingSynced, IReadOnlyList<NorraRiaDeviceInfo> devices)> RefreshDevicesAsync(CancellationToken ct);
    }
}
