/*
 * A read-only setting holding the frame rate limit, as a double, for main playback.
 */
using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IFrameRateLimitMainPlayback : IReadSetting<double>
    {
    }
}
