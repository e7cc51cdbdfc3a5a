using Common.Settings;

namespace CameraCompanion.Sites.Private
{
    /// <summary>
    /// Implemented by DefaultSiteName.
    /// </summary>
    internal interface IDefaultSiteName : IProductSetting<string>
    {
    }
}
