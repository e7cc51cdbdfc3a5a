namespace Common.Settings
{
    /// <summary>
    /// Settings file handler of the user settings file.
    /// </summary>
    public interface IUserSettingsFileHandler : ISettingsFileHandler
    {
    }
}
