namespace Common.Settings
{
    /// <summary>
    /// Folder the application is installed in.
    /// </summary>
    public interface IEntryAssemblyPath : IProductSetting<string>
    {
    }
}
