/*
 * A read-only setting holding the media streaming configuration used when streaming video.
 */
using CameraCompanion.Media.Streaming;
using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IMediaStreamingConfigurationSetting : IReadSetting<MediaStreamingConfiguration>
    {
    }
}
