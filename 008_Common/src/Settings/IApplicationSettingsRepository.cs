namespace Common.Settings
{
    /// <summary>
    /// Repository of the settings shared by the whole application.
    /// </summary>
    public interface IApplicationSettingsRepository : ISettingsRepository
    {
    }
}
