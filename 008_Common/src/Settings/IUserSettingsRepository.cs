namespace Common.Settings
{
    /// <summary>
    /// Repository of the settings kept per user.
    /// </summary>
    public interface IUserSettingsRepository : ISettingsRepository
    {
    }
}
