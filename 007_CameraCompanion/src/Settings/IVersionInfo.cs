namespace Common.Settings
{
    /// <summary>
    /// The program's assembly information.
    /// </summary>
    internal interface IVersionInfo : IProductSetting<AssemblyInfo>
    {
    }
}
