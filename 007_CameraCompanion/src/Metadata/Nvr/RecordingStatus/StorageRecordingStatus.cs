/*
 * Storage recording states; Unparsable is first, so it is the zero default.
 */
namespace CameraCompanion.Metadata.Nvr.RecordingStatus
{
    public enum StorageRecordingStatus
    {
        Unparsable,
        Created,
        Ready,
        Recording,
        Error,
        Deleted
    }
}
