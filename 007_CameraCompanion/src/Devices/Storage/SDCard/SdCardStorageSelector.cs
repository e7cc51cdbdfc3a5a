/*
 * Storage selector plugin at SD card priority that gives a wizard camera an SD-card storage
 * provider when the assignment service can build one from the camera's disks and video source
 * count.
 */
using System.Collections.Immutable;
using CameraCompanion.SetupWizard;

namespace CameraCompanion.Devices.Storage.SDCard
{
    internal class SdCardStorageSelector : IStorageSelectorPlugin
    {
        private readonly ISDCardAssignmentService sdCardAssignmentService;

        public SdCardStorageSelector(ISDCardAssignmentService sdCardAssignmentService)
        {
            this.sdCardAssignmentService = sdCardAssignmentService;
        }

        public StorageTypePriority Priority
        {
            get { return StorageTypePriority.SdCard; }
        }

        public void SetStorageInformation(WizardCamera wizardCamera, IImmutableList<WizardNvr> nvrs)
        {
            // Cameras that need pairing are skipped, and their existing provider is left
            // untouched.
            if (wizardCamera.RequirePairing)
            {
                return;
            }

            // If no provider can be created, the camera's current provider stays as it was.
            if (sdCardAssignmentService.TryCreateStorageProvider(wizardCamera.Disks, wizardCamera.VideoSourceCount, out IProvideStorageInformation storageInformation))
            {
                wizardCamera.StorageInformationProvider = storageInformation;
            }
        }
    }
}
