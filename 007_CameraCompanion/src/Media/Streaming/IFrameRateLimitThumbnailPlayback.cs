/*
 * A read-only setting holding the frame rate limit, as a double, for thumbnail playback.
 */
using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IFrameRateLimitThumbnailPlayback : IReadSetting<double>
    {
    }
}
