using CameraCompanion.Common.Service;
using CameraCompanion.Devices.Storage.SDCard.Private;
using Telvonex.Firmware.FirmwareInfo;
using System.Threading.Tasks;
using System.Threading;
using CameraCompanion.Devices.Cache;
using Common.Logging;

namespace CameraCompanion.Devices.Storage.SDCard
{
    /// <summary>
    /// Checks SD cards against the device's capabilities and hardware id.
    /// </summary>
    internal interface ISupportedSdCardService
    {
        /// <summary>
        /// Returns true if all currently attached SD cards may be configured by CC
        /// </summary>
        Task<ServiceResponse<bool>> ContainsOnlySupportedSdCardsAsync(Device device, DeviceCapabilities deviceCapabilities, HardwareId hardwareId, CancellationToken ct);

        Task<SdCardType> GetSdCardTypeAsync(Device device, string diskId, CancellationToken ct);
    }
}
