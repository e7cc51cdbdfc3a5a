/*
 * Decides whether a found device is supported by asking the firmware service at most twice: first
 * about the installed firmware, then about the highest available firmware on its own. Either
 * answer of true makes the device supported; otherwise an info line is logged and false is
 * returned.
 */
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using TelvonexCommon = global::Common;

using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Cameras.AddCameras.Items.Private
{
    internal class SupportedDeviceService : ISupportedDeviceService
    {
        private readonly ISupportedFirmwareService supportedFirmwareService;

        public SupportedDeviceService(ISupportedFirmwareService supportedFirmwareService)
        {
            this.supportedFirmwareService = supportedFirmwareService;
        }

        public bool IsSupported(TelvonexCommon.SerialNumber serialNumber, ProductType productType, string firmwareVersion,
            string highestAvailableFirmwareVersion)
        {
            RequiresNotNullOrWhiteSpace(serialNumber);
            RequiresNotNullOrWhiteSpace(firmwareVersion);

            if (supportedFirmwareService.IsSupported(firmwareVersion, highestAvailableFirmwareVersion, productType))
            {
                return true;
            }

            // A blank highest version skips this check. Example: installed 1.0 rejected and
            // highest 2.0 accepted, so the device counts as supported.
            if (!string.IsNullOrWhiteSpace(highestAvailableFirmwareVersion) &&
                supportedFirmwareService.IsSupported(highestAvailableFirmwareVersion,
                    highestAvailableFirmwareVersion, productType))
            {
                return true;
            }

            Info($"Device {serialNumber} with firmware version {firmwareVersion} not supported.");
            return false;
        }
    }
}
