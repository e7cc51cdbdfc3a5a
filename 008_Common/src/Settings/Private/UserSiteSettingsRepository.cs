/*
 * Grouped repository for user site settings, keeping one group element per settings group id in a
 * single file.
 */
namespace Common.Settings.Private
{ 
    internal class UserSiteSettingsRepository : GroupedSettingsRepository, IUserSiteSettingsRepository
    {
        public const string SettingsDescription = "UserSiteSettings";

        /// <summary>
        /// The starting group comes from the current settings group setting, read once here.
        /// Switching groups later goes through SetSettingsGroup.
        /// </summary>
        public UserSiteSettingsRepository(IUserSiteSettingsFileHandler settingsFileHandler, ISettingsSerializer settingsSerializer, ISettingsUpgradeService settingsUpgradeService, ISettingsVersion settingsVersion, ICurrentSettingsGroupSetting currentSettingsGroupSetting)
            : base(settingsFileHandler, settingsSerializer, settingsUpgradeService, settingsVersion, currentSettingsGroupSetting.Value.Name, currentSettingsGroupSetting.Value.Id)
        {
            Description = SettingsDescription;
        }
    }
}
