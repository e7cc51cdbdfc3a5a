namespace Common.Settings
{
    /// <summary>
    /// A setting stored in the user settings file.
    /// </summary>
    public interface IUserSetting<T> : IReadSetting<T>
    {
    }
}
