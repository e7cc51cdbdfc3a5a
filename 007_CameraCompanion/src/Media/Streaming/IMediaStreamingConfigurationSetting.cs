using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IMediaStreamingConfigurationSetting : IReadSetting<MediaStreamingConfiguration>
    {
    }
}
