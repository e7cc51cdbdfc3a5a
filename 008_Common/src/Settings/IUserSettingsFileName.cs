namespace Common.Settings
{
    /// <summary>
    /// File name of the settings kept per user.
    /// </summary>
    public interface IUserSettingsFileName : IProductSetting<string>
    {
    }
}
