/*
 * Storage state; Unknown is zero and therefore the default value.
 */
namespace CameraCompanion.Devices.Storage
{
    public enum StorageState
    {
        Unknown,
        Disruption,
        Ok
    }
}
