/*
 * File handler for the user settings file, placed in the application data directory under the user
 * settings file name.
 */
namespace Common.Settings.Private
{
    internal class UserSettingsFileHandler : SettingsFileHandler, IUserSettingsFileHandler
    {
        public UserSettingsFileHandler(IApplicationDataPath directoryPath, IUserSettingsFileName fileName)
            : base(directoryPath, fileName)
        {
        }
    }
}
