using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IFrameRateLimitMainPlayback : IReadSetting<double>
    {
    }
}
