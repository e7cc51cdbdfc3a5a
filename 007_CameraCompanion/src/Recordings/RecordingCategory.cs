/*
 * Lists recording categories, with Unknown first so that it is the default value.
 */
namespace CameraCompanion.Recordings
{
    public enum RecordingCategory
    {
        Unknown,
        Motion,
        Continuous,
        Optimized,
    }
}
