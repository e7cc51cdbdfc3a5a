using Common.Settings;

namespace CameraCompanion.ApplicationStartup.AutoStart
{
    /// <summary>
    /// Per user and site choice to start in full screen.
    /// </summary>
    internal interface IStartInFullScreenSetting : IReadWriteSetting<bool>
    {
    }
}
