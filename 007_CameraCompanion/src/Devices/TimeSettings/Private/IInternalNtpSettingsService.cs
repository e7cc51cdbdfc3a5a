/*
 * Extends the public NTP settings service with a read of a device's current NTP configuration,
 * kept internal to the time settings code.
 */
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private
{
    interface IInternalNtpSettingsService : INtpSettingsService
    {
        Task<DeviceNtpConfig> GetNtpSettingsAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
