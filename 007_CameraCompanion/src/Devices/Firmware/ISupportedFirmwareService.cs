/*
 * Judges a firmware version against the highest available version for a product type, and reports
 * the minimum required versions per type.
 */
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Firmware
{
    internal interface ISupportedFirmwareService
    {
        bool IsSupported(string firmwareVersion, string highestAvailableFirmwareVersion, ProductType productType);

        MinimumFirmwareVersionInfo GetAllMinimumRequiredFirmwareVersions(ProductType productType);
    }
}
