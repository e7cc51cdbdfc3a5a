/*
 * Looks up a session device by serial number and reads its chipset architecture from the device
 * attributes store. Both an unknown serial number and a VapixException become
 * Architecture.Unknown, while any other exception from the store propagates to the caller.
 */
using SerialNumber = Common.SerialNumber;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.Chipset;

namespace CameraCompanion.Devices.Private
{
    [SingleInstance]
    internal class ChipsetService : IChipsetService
    {
        private readonly IDeviceService deviceService;
        private readonly IDeviceAttributesStore deviceAttributesStore;

        public ChipsetService(IDeviceService deviceService, IDeviceAttributesStore deviceAttributesStore)
        {
            this.deviceService = deviceService;
            this.deviceAttributesStore = deviceAttributesStore;
        }

        public async Task<Architecture> GetChipsetAsync(SerialNumber serialNumber)
        {
            try
            {
                if(!deviceService.TryGetDevice(serialNumber, out var device))
                {
                    return Architecture.Unknown;
                }

                // Attributes are fetched for the device's own product type as recorded in the
                // session.
                return (await deviceAttributesStore.GetAttributesAsync(device, device.ProductType)).ChipsetArchitecture;
            }
            catch(VapixException vapixException)
            {
                Log.Warn($"Unable to get chipset of {serialNumber}. {vapixException}.");
                return Architecture.Unknown;
            }
        }

        public async Task<bool> IsChipsetArmV5TejlAsync(SerialNumber serialNumber)
        {
            var chipset = await GetChipsetAsync(serialNumber);
            // A device that is not in the session, or whose query failed, yields Unknown and
            // therefore false here.
            return chipset == Architecture.ArmV5Tejl;
        }
    }
}
