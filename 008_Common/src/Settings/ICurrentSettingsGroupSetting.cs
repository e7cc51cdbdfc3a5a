namespace Common.Settings
{
    /// <summary>
    /// The settings group (site) that the per-site settings are read from and written to.
    /// </summary>
    public interface ICurrentSettingsGroupSetting : IReadWriteSetting<SettingsGroupSerializable>
    {
    }
}
