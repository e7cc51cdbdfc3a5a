namespace Common.Settings
{
    /// <summary>
    /// Directory that holds the settings files and other application data.
    /// </summary>
    public interface IApplicationDataPath : IProductSetting<string>
    {
    }
}
