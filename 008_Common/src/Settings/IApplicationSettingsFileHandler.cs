namespace Common.Settings
{
    /// <summary>
    /// Settings file handler of the application settings file.
    /// </summary>
    public interface IApplicationSettingsFileHandler : ISettingsFileHandler
    {
    }
}
