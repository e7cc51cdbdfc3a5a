/*
 * Syncs time on all devices in one asynchronous call returning a TimeSyncResult. The
 * implementation supplies the device set, since the caller passes none.
 */
using System.Threading.Tasks;
using Telvonex.Vapix.Ntp;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.CameraDevice;
using CameraCompanion.Devices.TimeSettings.Private.Ntp.Nvr;
using Common;
using Common.Logging;
using System.Threading;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog.TimeServices
{
    interface ITimeSyncService
    {
        Task<TimeSyncResult> SyncAllDevicesAsync(CancellationToken ct);
    }
}
