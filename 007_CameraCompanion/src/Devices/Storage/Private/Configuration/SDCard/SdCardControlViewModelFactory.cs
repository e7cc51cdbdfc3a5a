/*
 * Builds the view model for one SD card. It gathers the device's cameras, a display name and an
 * association flag into SDCardViewModelParameters and passes them to the injected provider.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Properties;

using System.Windows.Input;

using Common;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class SdCardControlViewModelFactory : ISdCardControlViewModelFactory
    {
        private readonly ICameraService cameraService;
        private readonly Func<SDCardViewModelParameters, ISDCardControlViewModel> sdCardViewModelProvider;

        public SdCardControlViewModelFactory(ICameraService cameraService, Func<SDCardViewModelParameters, ISDCardControlViewModel> sdCardViewModelProvider)
        {
            this.cameraService = cameraService;
            this.sdCardViewModelProvider = sdCardViewModelProvider;
        }

        public ISDCardControlViewModel Create(
            SerialNumber serialNumber,
            StorageConfiguration storageConfiguration,
            IEnumerable<Camera> associatedCameras,
            ICommand troubleshootingCommand,
            int numberOfSdCards)
        {
            // True only when the device has exactly one SD card.
            var isCameraAssociated = numberOfSdCards == 1;
            // Takes every camera with this serial number, not just the cameras already assigned to
            // this card.
            var associatedCamerasForDevice = cameraService.Cameras.Where(c => c.SerialNumber == serialNumber).ToList();
            var parameters = new SDCardViewModelParameters(
                troubleshootingCommand,
                storageConfiguration,
                associatedCamerasForDevice,
                associatedCameras,
                GetDiskDisplayName(storageConfiguration, numberOfSdCards),
                isCameraAssociated);
           
            return sdCardViewModelProvider(parameters);
        }

        private static string GetDiskDisplayName(StorageConfiguration configuration, int numberOfSdCards)
        {
            // With zero or one card, no disk name is shown.
            if (numberOfSdCards <= 1)
                return string.Empty;

            var suffix = configuration.Disk.SDCardIdSuffix;
            // An empty or missing suffix falls back to "1", so the first card still gets a name
            // when there are several.
            suffix = string.IsNullOrEmpty(suffix) ? "1" : suffix;
            
            return Resources.StorageDialogViewModel_DiskName.FormatUI(suffix);
        }
    }
}
