/*
 * A read-only application setting that supplies the default high-quality stream profile: H.264 at
 * 15 frames per second and 1920x1080, with strength 30, a fixed GOP mode with maximum length 100,
 * and fixed frame-rate mode.
 */
namespace CameraCompanion.Settings
{
    using CameraCompanion.Media.StreamProfiles;
    using global::Common.Settings;

    internal class DefaultStreamProfileHighQuality : ApplicationReadOnlySetting<DefaultStreamProfile>, IDefaultStreamProfileHighQualitySetting
    {
        /// <summary>
        /// Each instance builds its own profile object and hands it to the base setting as the
        /// fixed value.
        /// </summary>
        public DefaultStreamProfileHighQuality() : base(
            new DefaultStreamProfile {
                Description = "Contoso Viewer high quality stream",
                VideoEncoding = "h264",
                FrameRate = 15,
                VideoResolution = "1920x1080",
                ZipStreamSettings = new SerializableZipStreamSettings {
                    Strength = 30,
                    GopMode = "fixed",
                    MaxGopLength = 100,
                    FpsMode = "fixed",
                    FrameSkipMode = "empty"
                }
            })
        { }
    }
}
