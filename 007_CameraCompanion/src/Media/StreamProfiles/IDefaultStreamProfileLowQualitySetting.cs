using Common.Settings;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IDefaultStreamProfileLowQualitySetting : IReadSetting<DefaultStreamProfile>
    {
    }
}
