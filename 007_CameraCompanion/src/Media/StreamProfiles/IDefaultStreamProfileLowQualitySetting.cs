/*
 * A read-only setting holding the default low quality stream profile.
 */
using CameraCompanion.Media.StreamProfiles;
using Common.Settings;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IDefaultStreamProfileLowQualitySetting : IReadSetting<DefaultStreamProfile>
    {
    }
}
