using Common.Settings;

namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// The default high-quality stream profile.
    /// </summary>
    internal interface IDefaultStreamProfileHighQualitySetting : IReadSetting<DefaultStreamProfile>
    {
    }
}
