namespace Common.Settings
{
    /// <summary>
    /// Current version of the settings file format; older files are upgraded on load.
    /// </summary>
    public interface ISettingsVersion : IProductSetting<int>
    {
    }
}
