using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// A setting stored per user and site.
    /// </summary>
    public interface IUserSiteSetting<T> : IReadSetting<T>
    {
    }
}
