/*
 * Repository for user settings, backed by the user settings file handler. It reads from and writes
 * to the first group element of its document and records its description on the root.
 */
namespace Common.Settings.Private
{
    internal class UserSettingsRepository : SettingsRepository, IUserSettingsRepository
    {
        public const string SettingsDescription = "UserSettings";

        public UserSettingsRepository(IUserSettingsFileHandler settingsFileHandler, ISettingsSerializer settingsSerializer, ISettingsUpgradeService settingsUpgradeService, ISettingsVersion settingsVersion)
            : base(settingsFileHandler, settingsSerializer, settingsUpgradeService, settingsVersion)
        {
            Description = SettingsDescription;
        }
    }
}
