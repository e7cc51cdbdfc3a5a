/*
 * Streaming kinds used by telemetry; LiveView is the default value.
 */
namespace CameraCompanion.Telemetry
{
    public enum StreamType
    {
        LiveView,
        Playback,
        SplitView,
        Sequence
    }
}
