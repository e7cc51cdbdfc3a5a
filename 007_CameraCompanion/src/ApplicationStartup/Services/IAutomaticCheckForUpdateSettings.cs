using CameraCompanion.ApplicationStartup.Services.Private;
using Common.Settings;

namespace CameraCompanion.ApplicationStartup.Services
{
    /// <summary>
    /// Read-only settings for the automatic update check.
    /// </summary>
    internal interface IAutomaticCheckForUpdateSettings : IReadSetting<AutomaticCheckForUpdateSettings>
    {
    }
}
