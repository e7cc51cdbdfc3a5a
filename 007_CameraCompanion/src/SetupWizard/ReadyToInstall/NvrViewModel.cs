/*
 * Backs the ready-to-install entry for an NVR on top of DeviceViewModel's firmware handling.
 * WarningMessage is not set in the constructor. It gets a value only when OnLoadedAsync asks the
 * disk encryption service whether encryption should be enabled for this NVR: yes gives the HDD
 * encryption and format warning, no gives an empty string.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Properties;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    internal class NvrViewModel : DeviceViewModel
    {
        private readonly WizardNvr nvrDevice;
        private readonly INvrDiskEncryptionService nvrDiskEncryptionService;

        public string WarningMessage
        {
            get => Get<string>();
            set => Set<string>(value);
        }

        public NvrViewModel(
            WizardNvr nvrDevice,
            DeviceParameters deviceParameters,
            INvrDiskEncryptionService nvrDiskEncryptionService,
            ISupportedFirmwareService supportedFirmwareService) : base(deviceParameters, supportedFirmwareService)
        {
            this.nvrDiskEncryptionService = nvrDiskEncryptionService;
            this.nvrDevice = nvrDevice;
        }

        public override async Task OnLoadedAsync()
        {
            // The query cannot be cancelled, and a failure here propagates out of OnLoadedAsync
            // with the warning unchanged.
            bool shouldEnableEncryptionAsync = await nvrDiskEncryptionService.ShouldEnableEncryptionAsync(nvrDevice, CancellationToken.None);
            WarningMessage = shouldEnableEncryptionAsync
                ? Resources.ReadyToInstall_HddDiskEncryptionAndFormatWarning
                : string.Empty;
        }
    }
}
