using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The path of the program's executable.
    /// </summary>
    internal interface IEntryAssemblyPath : IProductSetting<string>
    {
    }
}
