namespace Common.Settings
{
    /// <summary>
    /// Settings file handler of the per-site user settings file.
    /// </summary>
    public interface IUserSiteSettingsFileHandler : ISettingsFileHandler
    {
    }
}
