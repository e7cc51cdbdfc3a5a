namespace Common.Settings
{
    /// <summary>
    /// The path of the program's executable.
    /// </summary>
    internal interface IEntryAssemblyPath : IProductSetting<string>
    {
    }
}
