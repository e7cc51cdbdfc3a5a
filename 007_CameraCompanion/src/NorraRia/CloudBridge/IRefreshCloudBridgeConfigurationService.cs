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
        Task<(bool, IReadOnlyList<NorraRiaDeviceInfo>)> RefreshDevicesAsync(CancellationToken ct);
    }
}
