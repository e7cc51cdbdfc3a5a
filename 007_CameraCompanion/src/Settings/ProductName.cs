/*
 * Exposes the product name read from the version info as a setting.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ProductName : ProductSetting<string>, IProductNameSetting
    {
        public ProductName(VersionInfo versionInfo)
            : base(versionInfo.Value.ProductName)
        {
        }
    }
}
