/*
 * Storage information reduced to a single presentation text string.
 */
namespace CameraCompanion.Devices.Storage
{
    public interface IStorageInformation
    {
        string StoragePresentationText { get; }
    }
}
