using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Read-only frame rate limit for main playback.
    /// </summary>
    internal interface IFrameRateLimitMainPlayback : IReadSetting<double>
    {
    }
}
