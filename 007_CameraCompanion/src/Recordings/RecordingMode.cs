/*
 * Lists recording modes, and unlike RecordingCategory it has no Optimized member.
 */
namespace CameraCompanion.Recordings
{
    public enum RecordingMode
    {
        Unknown,
        Motion,
        Continuous,
    }
}
