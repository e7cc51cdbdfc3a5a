/*
 * Gives a read-write setting that holds a RenderingSettingsSerializable value its own type, adding
 * no members.
 */
using Common.Settings;

namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.RenderSettings
{
    internal interface IRenderingSettings : IReadWriteSetting<RenderingSettingsSerializable>
    {
    }
}
