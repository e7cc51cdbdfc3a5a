/*
 * Placeholder storage information for when no storage is chosen, showing only the localized "none"
 * text.
 */
namespace CameraCompanion.Devices.Storage
{
    internal class UnconfiguredStorageInformation : IStorageInformation
    {
        public string StoragePresentationText => Properties.Resources.ReadyToInstall_StorageNone;
    }
}
