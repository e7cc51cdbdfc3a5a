/*
 * Two continuous recording states; Active is zero, so it is the default.
 */
namespace CameraCompanion.Metadata.RecordingEvent
{
    public enum RecordingState
    {
        Active,
        Inactive
    }
}
