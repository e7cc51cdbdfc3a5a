namespace Common.Settings
{
    /// <summary>
    /// File name of the settings kept per user and per site.
    /// </summary>
    public interface IUserSiteSettingsFileName : IProductSetting<string>
    {
    }
}
