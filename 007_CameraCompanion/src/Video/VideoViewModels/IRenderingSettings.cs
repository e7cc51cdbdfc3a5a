using CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings;
using Common.Settings;

namespace CameraCompanion.Video.VideoViewModels
{
    internal interface IRenderingSettings : IReadWriteSetting<RenderingSettingsSerializable>
    {
    }
}
