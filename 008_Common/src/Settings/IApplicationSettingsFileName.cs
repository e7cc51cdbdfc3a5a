namespace Common.Settings
{
    /// <summary>
    /// File name of the settings shared by the whole application.
    /// </summary>
    public interface IApplicationSettingsFileName : IProductSetting<string>
    {
    }
}
