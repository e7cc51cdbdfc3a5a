namespace Common.Settings
{
    /// <summary>
    /// A setting stored in the application settings file.
    /// </summary>
    public interface IApplicationSetting<T> : IReadSetting<T>
    {
    }
}
