using ApplicationStartup.Services;
using CameraCompanion.Media.StreamProfiles;
using Common.Settings;
using NorraRia.Users;
using Sites.LogIn;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The default high-quality stream profile.
    /// </summary>
    internal interface IDefaultStreamProfileHighQualitySetting : IReadSetting<DefaultStreamProfile>
    {
    }
}
