/*
 * File handler for the user site settings file, placed in the application data directory under its
 * own file name.
 */
namespace Common.Settings.Private
{
    internal class UserSiteSettingsFileHandler : SettingsFileHandler, IUserSiteSettingsFileHandler
    {
        public UserSiteSettingsFileHandler(IApplicationDataPath directoryPath, IUserSiteSettingsFileName fileName)
            : base(directoryPath, fileName)
        {
        }
    }
}
