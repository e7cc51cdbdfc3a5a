using Common.Settings;

namespace CameraCompanion.Media.Video.Private
{
    internal interface IConnectionConfigurationSetting : IReadSetting<ConnectionConfiguration>
    {
    }
}
