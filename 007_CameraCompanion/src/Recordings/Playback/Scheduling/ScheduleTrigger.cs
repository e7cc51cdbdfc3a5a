/*
 * Reasons a schedule fires: start playback, before playback, or no recording.
 */
namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public enum ScheduleTrigger
    {
        StartPlayback,
        BeforePlayback,
        NoRecordingAvailable
    }

}
