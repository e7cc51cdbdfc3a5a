/*
 * Holds the result of installing storage for one camera: the camera's serial number paired with
 * the storage information the installation produced, which may be a failed-storage marker.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.SetupWizard;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private
{
    internal class CameraInstallResult
    {
        public CameraInstallResult(WizardCamera wizardCamera, IStorageInformation storageInformation)
        {
            wizardCamera.RequiresNotNull();
            storageInformation.RequiresNotNull();

            // Only the serial is kept, so the caller must look the camera up again in its own list
            // to apply the result.
            SerialNumber = wizardCamera.SerialNumber;
            StorageInformation = storageInformation;
        }

        public SerialNumber SerialNumber { get; }
        public IStorageInformation StorageInformation { get; }
    }
}
