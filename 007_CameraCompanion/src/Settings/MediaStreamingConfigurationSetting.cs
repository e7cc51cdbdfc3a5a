/*
 * Supplies the media streaming configuration as a read-only application setting. It is seeded with
 * a new MediaStreamingConfiguration instance.
 */
using CameraCompanion.Media.Streaming;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class MediaStreamingConfigurationSetting : ApplicationReadOnlySetting<MediaStreamingConfiguration>,
        IMediaStreamingConfigurationSetting
    {
        public MediaStreamingConfigurationSetting() : base(new MediaStreamingConfiguration())
        {
        }
    }
}
