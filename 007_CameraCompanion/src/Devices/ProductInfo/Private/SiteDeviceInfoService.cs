/*
 * Combines a site device's record and its name into one SiteDeviceInfo. It succeeds only when both
 * lookups find the serial number.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Name;
using Common;

namespace CameraCompanion.Devices.ProductInfo.Private
{
    internal class SiteDeviceInfoService : ISiteDeviceInfoService
    {

        private readonly IDeviceService deviceService;
        private readonly INameService nameService;

        public SiteDeviceInfoService(IDeviceService deviceService, INameService nameService)
        {
            this.deviceService = deviceService;
            this.nameService = nameService;
        }

        public bool TryGetSiteDeviceInfo(SerialNumber serialNumber, [NotNullWhen(true)] out SiteDeviceInfo? siteDeviceInfo)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // && short-circuits, so the name is looked up only after the device is found, and both
            // out values are used only on that path.
            siteDeviceInfo = deviceService.TryGetDevice(serialNumber, out var device)
                && nameService.TryGetName(serialNumber, out var name)
                ? new SiteDeviceInfo(device.SerialNumber, name, device.ProductType)
                : null;

            // Returns true exactly when a value was built, matching the NotNullWhen(true)
            // contract.
            return siteDeviceInfo != null;
        }
    }
}
