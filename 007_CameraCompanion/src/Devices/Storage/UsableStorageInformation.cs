/*
 * Base for storage information that can actually be used, requiring a disk id in addition to the
 * presentation text.
 */
namespace CameraCompanion.Devices.Storage
{
    public abstract class UsableStorageInformation : IStorageInformation
    {
        public abstract string DiskId { get; }
        
        public abstract string StoragePresentationText { get; }
    }
}
