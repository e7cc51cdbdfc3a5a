using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Read-only frame rate limit for thumbnail playback.
    /// </summary>
    internal interface IFrameRateLimitThumbnailPlayback : IReadSetting<double>
    {
    }
}
