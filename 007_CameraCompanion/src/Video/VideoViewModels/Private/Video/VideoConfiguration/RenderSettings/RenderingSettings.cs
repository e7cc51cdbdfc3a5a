/*
 * The application setting for rendering, seeded with a RenderingSettingsSerializable whose
 * constructor supplies the defaults.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings
{
    using global::Common.Settings;

    internal sealed class RenderingSettings : ApplicationSetting<RenderingSettingsSerializable>, IRenderingSettings
    {
        public RenderingSettings()
            : base(new RenderingSettingsSerializable())
        {
        }
    }
}
