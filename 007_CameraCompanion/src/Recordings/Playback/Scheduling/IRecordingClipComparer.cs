namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public interface IRecordingClipComparer
    {
        int Compare(RecordingClip x, RecordingClip y);
    }
}
