using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IFrameRateLimitThumbnailPlayback : IReadSetting<double>
    {
    }
}
