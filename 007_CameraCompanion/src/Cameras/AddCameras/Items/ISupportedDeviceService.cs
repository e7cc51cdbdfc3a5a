/*
 * Decides whether a device is supported from four inputs: its serial number, its product type, its
 * installed firmware version and the highest firmware version available for it.
 */
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using TelvonexCommon = global::Common;
using static Telvonex.Core.Contracts.Parameter;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Cameras.AddCameras.Items
{
    /// <summary>
    /// Implemented by SupportedDeviceService.
    /// </summary>
    using static Telvonex.Core.Contracts.Parameter;

    internal interface ISupportedDeviceService
    {
        bool IsSupported(TelvonexCommon.SerialNumber serialNumber, ProductType productType, string firmwareVersion, string highestAvailableFirmwareVersion);
    }
}
