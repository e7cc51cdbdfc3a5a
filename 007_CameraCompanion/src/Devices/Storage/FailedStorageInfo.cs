/*
 * Describes a storage setup that failed: it always shows the same localized presentation text and
 * carries a failure message, which defaults to a generic one.
 */
namespace CameraCompanion.Devices.Storage
{
    public class FailedStorageInfo: IStorageInformation
    {
        public FailedStorageInfo(string failureMessage = "Storage setup failed.")
        {
            FailureMessage = failureMessage;
        }

        public string StoragePresentationText => Properties.Resources.StorageInfo_FailedPresentationText;

        public string FailureMessage { get; }
    }
}
