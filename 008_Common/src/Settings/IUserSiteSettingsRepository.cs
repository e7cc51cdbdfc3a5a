namespace Common.Settings
{
    /// <summary>
    /// Repository of the settings kept per user, grouped by site.
    /// </summary>
    public interface IUserSiteSettingsRepository : IGroupedSettingsRepository
    {
    }
}
