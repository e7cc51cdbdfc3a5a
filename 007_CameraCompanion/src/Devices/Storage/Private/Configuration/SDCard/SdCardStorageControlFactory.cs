/*
 * Creates the SD card storage control view model for a camera, or returns null when this kind of
 * control does not apply to the device.
 */
using CameraCompanion.Devices.Attributes;

using System.Threading.Tasks;

using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    using System;
    using System.Linq;

    internal class SdCardStorageControlFactory : IStorageControlFactory
    {
        private readonly IDeviceAttributesStore deviceAttributesStore;
        private readonly IDeviceService deviceService;
        private readonly Func<StorageControlParameters, ISDCardStorageControlViewModel> sdCardProvider;

        public SdCardStorageControlFactory(
            IDeviceAttributesStore deviceAttributesStore,
            IDeviceService deviceService,
            Func<StorageControlParameters, ISDCardStorageControlViewModel> sdCardProvider)
        {
            this.deviceAttributesStore = deviceAttributesStore;
            this.deviceService = deviceService;
            this.sdCardProvider = sdCardProvider;
        }

        public async Task<IStorageControlViewModel> TryCreateAsync(StorageControlParameters parameters)
        {
            parameters.RequiresNotNull();

            // A device agent shared by several devices gets no SD card control.
            if (deviceService.IsDevicesAgentUsedByMultipleDevices(parameters.Camera.SerialNumber))
                return null;
            
            // Be aware that exceptions are not handled here on purpose. Caller should handle exceptions.
            var attributes = await deviceAttributesStore.GetAttributesAsync(parameters.Camera.Device, parameters.ProductType);
            // Both conditions must hold: the device must report local storage support, and at
            // least one configuration must be an SD card. A device with local storage but only
            // non-SD configurations gets null.
            return attributes.HasLocalStorageSupport && parameters.StorageConfigurations.Any(c => c.Key.IsSDCard) ? sdCardProvider(parameters) : null;
        }
    }
}
