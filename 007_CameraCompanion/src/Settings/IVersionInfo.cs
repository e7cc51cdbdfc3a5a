using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// The program's assembly information.
    /// </summary>
    internal interface IVersionInfo : IProductSetting<AssemblyInfo>
    {
    }
}
