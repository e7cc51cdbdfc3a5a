/*
 * Supplies a default site name read from the resources when the setting is constructed.
 */
using CameraCompanion.Sites.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class DefaultSiteName : ProductSetting<string>, IDefaultSiteName
    {
        public DefaultSiteName()
            : base(Properties.Resources.Default_Companion_Site_Name)
        {
        }
    }
}
