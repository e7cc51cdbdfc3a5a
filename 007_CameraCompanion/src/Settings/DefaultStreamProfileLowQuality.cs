/*
 * Supplies a read-only application stream profile for low quality. The profile uses H.264 video at
 * 5 frames per second and 640x360, plus a nested zip stream block.
 */
using CameraCompanion.Media.StreamProfiles;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DefaultStreamProfileLowQuality : ApplicationReadOnlySetting<DefaultStreamProfile>, IDefaultStreamProfileLowQualitySetting
    {
        public DefaultStreamProfileLowQuality() : base(new DefaultStreamProfile()
        {
            Description = "Video Hub low quality stream",
            VideoEncoding = "h264",
            FrameRate = 5,
            VideoResolution = "640x360",
            ZipStreamSettings = new SerializableZipStreamSettings
            {
                Strength = 30,
                GopMode = "fixed",
                MaxGopLength = 30,
                FpsMode = "fixed",
                FrameSkipMode = "empty"
            }
        })
        {
        }
    }
}
