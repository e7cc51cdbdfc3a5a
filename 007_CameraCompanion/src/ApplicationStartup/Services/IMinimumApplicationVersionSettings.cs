using CameraCompanion.ApplicationStartup.Services.Private;
using Common.Settings;

namespace CameraCompanion.ApplicationStartup.Services
{
    /// <summary>
    /// Read-only settings for the lowest application version that is still accepted.
    /// </summary>
    internal interface IMinimumApplicationVersionSettings : IReadSetting<MinimumApplicationVersionSettings>
    {
    }
}
