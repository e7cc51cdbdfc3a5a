using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface IRefreshCloudBridgeConfigurationService
    {
        Task<(bool, IReadOnlyList<NorraRiaDeviceInfo>)> RefreshDevicesAsync(CancellationToken ct);
    }
}
