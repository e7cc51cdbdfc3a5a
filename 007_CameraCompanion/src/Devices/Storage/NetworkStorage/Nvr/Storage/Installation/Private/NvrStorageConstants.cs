/*
 * Holds one shared creation-label string for NVR storage installation code.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private
{
    static class NvrStorageConstants
    {
        public const string CreationText = "Created by ObbeVia";
    }
}
