/*
 * Text lookups for an IStorage: its name, its serial number and the resource text for its storage
 * type.
 */
namespace CameraCompanion.Devices.Storage.Service
{
    public interface IStorageNameService
    {
        string TryGetName(IStorage storage);

        string TryGetStorageSerialNumber(IStorage storage);

        string GetResourceTextForStorageType(IStorage storage);
    }
}
