/*
 * Try-get lookup of site device info by serial number.
 */
using Common;

namespace CameraCompanion.Devices.ProductInfo
{
    internal interface ISiteDeviceInfoService
    {
        bool TryGetSiteDeviceInfo(SerialNumber serialNumber, out SiteDeviceInfo siteDeviceInfo);
    }
}
