/*
 * Immutable bundle of the inputs a CameraViewModel needs: the camera, its storage information, the
 * device-level parameters passed to the base view model, and whether the camera holds an
 * unsupported SD card. Values are stored as given, with no checks.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Storage;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    internal sealed class CameraViewModelParameters
    {
        public CameraViewModelParameters(
            Camera camera,
            IStorageInformation storageInformation,
            DeviceParameters deviceParameters,
            bool containsUnsupportedSdCard
            )
        {
            Camera = camera;
            StorageInformation = storageInformation;
            DeviceParameters = deviceParameters;
            ContainsUnsupportedSdCard = containsUnsupportedSdCard;
        }

        public Camera Camera { get; }

        public IStorageInformation StorageInformation { get; }

        public DeviceParameters DeviceParameters { get; }

        public bool ContainsUnsupportedSdCard { get; }
    }
}
