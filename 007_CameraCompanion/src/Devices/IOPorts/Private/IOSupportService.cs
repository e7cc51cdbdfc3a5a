/*
 * Decides whether a device offers IO support by ruling out door stations and certain hardware
 * first, then checking for any cached IO port. The checks run in order and the first one that
 * decides ends the method.
 */
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Firmware;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.LiveView.DoorStation;

namespace CameraCompanion.Devices.IOPorts.Private
{
    internal class IOSupportService : IOPorts.IIOSupportService
    {
        private readonly IDoorStationService doorStationService;
        private readonly IIOPortCache ioPortCache;
        private readonly IDeviceAttributesStore deviceAttributesStore;
        private readonly IProductTypeService productTypeService;

        public IOSupportService(
            IDoorStationService doorStationService,
            IIOPortCache ioPortCache,
            IDeviceAttributesStore deviceAttributesStore,
            IProductTypeService productTypeService)
        {
            this.doorStationService = doorStationService;
            this.ioPortCache = ioPortCache;
            this.deviceAttributesStore = deviceAttributesStore;
            this.productTypeService = productTypeService;
        }

        public async Task<bool> HasIOSupportAsync(Device device)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            // Door stations are ruled out before any attribute or port lookup.
            if (await doorStationService.IsDoorStationAsync(device))
            {
                return false;
            }

            try
            {
                var productType = productTypeService.Get(device.SerialNumber);

                // The hardware id comes from the device attributes for the device's product type,
                // so the product type is read first.
                var hardware = (await deviceAttributesStore.GetAttributesAsync(device, productType)).HardwareId;
                if (HardwareSupport.IsCompanionCube(hardware) || HardwareSupport.IsM1065(hardware))
                {
                    return false;
                }
            }
            catch (VapixException e)
            {
                Log.Info($"Failed to get attributes for {device.SerialNumber}. {e}");
            }

            // One or more cached ports means IO support. The cache's empty default therefore
            // counts as no support.
            return (await ioPortCache.GetIOPortsAsync(device.SerialNumber)).Any();
        }
    }
}
