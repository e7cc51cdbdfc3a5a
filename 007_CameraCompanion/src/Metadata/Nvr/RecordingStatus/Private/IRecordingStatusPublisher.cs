/*
 * Declares a single entry point for publishing recording status notifications.
 */
namespace CameraCompanion.Metadata.Nvr.RecordingStatus.Private
{
    internal interface IRecordingStatusPublisher
    {
        void Publish(RecordingStatusNotification notification);
    }
}
