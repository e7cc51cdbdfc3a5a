using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Implemented by DefaultSiteName.
    /// </summary>
    internal interface IDefaultSiteName : IProductSetting<string>
    {
    }
}
