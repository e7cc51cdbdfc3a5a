/*
 * Repository for application-wide settings, bound to the application settings file handler. Its
 * description is written into the root description attribute whenever the document is reset or
 * upgraded.
 */
namespace Common.Settings.Private
{
    internal class ApplicationSettingsRepository : SettingsRepository, IApplicationSettingsRepository
    {
        public const string SettingsDescription = "ApplicationSettings";

        public ApplicationSettingsRepository(IApplicationSettingsFileHandler settingsFileHandler, ISettingsSerializer settingsSerializer, ISettingsUpgradeService settingsUpgradeService, ISettingsVersion settingsVersion) 
            : base(settingsFileHandler, settingsSerializer, settingsUpgradeService, settingsVersion)
        {
            Description = SettingsDescription;
        }
    }
}
