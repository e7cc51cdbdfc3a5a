/*
 * Holds one shared constant: the string prefix used for storage volume IDs.
 */
namespace CameraCompanion.Wrappers.Vapix.Nvr
{
    public static class StorageConstants
    {
        public const string AcrStorageVolumeIdPrefix = "storage_";
    }
}
