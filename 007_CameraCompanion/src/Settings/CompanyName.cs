/*
 * Exposes the company name read from the version info as a setting.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class CompanyName : ProductSetting<string>
    {
        public CompanyName(VersionInfo versionInfo)
            : base(versionInfo.Value.CompanyName)
        {
        }
    }
}
