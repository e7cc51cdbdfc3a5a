/*
 * Backs the general-settings dialog for one device. The serial number and one-based video port
 * come from the parameters; everything else is filled in OnLoadedAsync. Loading builds the device
 * page URL and address from the cached IP address, seeds Name and attaches a name validator, and,
 * if the device is known, sets model and firmware version. Only devices of product type Camera
 * trigger the asynchronous device-info lookup that sets the mini-camera and multi-port flags. Name
 * is the only publicly settable property; the caller reads it after the dialog closes.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.ValidationRules;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Help;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.GeneralSettings.Private
{
    internal class GeneralSettingsDialogViewModel : HelpEnabledDialogViewModelBase, IGeneralSettingsDialogViewModel
    {
        private readonly INameService nameService;
        private readonly IDeviceInfoCache deviceInfoCache;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IDeviceService deviceService;
        private readonly IFirmwareVersionService firmwareVersionService;

        public GeneralSettingsDialogViewModel(
            GeneralSettingsDialogParameters parameters,
            INameService nameService,
            IHelpService helpService,
            IDeviceInfoCache deviceInfoCache,
            IIpAddressCache ipAddressCache,
            IDeviceService deviceService,
            IFirmwareVersionService firmwareVersionService)
            : base(HelpId.GeneralSettings, helpService)
        {
            this.nameService = nameService;
            this.deviceInfoCache = deviceInfoCache;
            this.ipAddressCache = ipAddressCache;
            this.deviceService = deviceService;
            this.firmwareVersionService = firmwareVersionService;

            SerialNumber = parameters.SerialNumber;
            // Lifted nullable arithmetic: a null index stays null, and index 0 becomes port 1.
            VideoPort = parameters.VideoSourceIndex + 1;
        }

        public SerialNumber SerialNumber { get; }

        public uint? VideoPort { get; }

        public string Name
        {
            get => Get<string>();
            set => Set(value);
        }

        public bool IsMiniCamera
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public Uri CameraPageUrl
        {
            get => Get<Uri>();
            private set => Set(value);
        }

        public string CameraAddress
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string FirmwareVersion
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string ModelName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public bool IsMultiplePortDevice
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public override async Task OnLoadedAsync()
        {
            var connectionInfo = ipAddressCache.Get(SerialNumber).ToConnectionInfo();
            // An empty path makes the URL point at the device's root page.
            CameraPageUrl = connectionInfo.GetUrl(string.Empty);
            CameraAddress = connectionInfo.Address;

            // Falls back to the serial number, so the field is not blank for an unnamed device.
            Name = nameService.GetNameOrSerialNumber(SerialNumber);
            // Name is bound by expression, so later edits in the dialog go through
            // CameraNameValidator.
            RegisterValidators(
                () => Name,
                new CameraNameValidator());

            if (deviceService.TryGetDevice(SerialNumber, out CompanionDevice camera))
            {
                ModelName = camera.Model;

                // With no known version FirmwareVersion keeps its default value.
                if (firmwareVersionService.TryGetFirmwareVersion(camera.SerialNumber, out var version))
                {
                    FirmwareVersion = version;
                }

                // Other product types skip the lookup, so IsMiniCamera and IsMultiplePortDevice
                // stay false.
                if (camera.ProductType == ProductType.Camera)
                {
                    var deviceInfo = await deviceInfoCache.GetDeviceInfoAsync(SerialNumber);
                    IsMiniCamera = HardwareSupport.IsMiniCamera(deviceInfo.HardwareId);
                    IsMultiplePortDevice = deviceInfo.IsMultiplePortDevice;
                }
            }

            // The base load runs only after every field above is set.
            await base.OnLoadedAsync();
        }
    }
}
