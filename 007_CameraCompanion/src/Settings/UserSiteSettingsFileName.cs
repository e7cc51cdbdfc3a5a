/*
 * Supplies the constant file name UserSiteSettings.xml as a product setting value.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class UserSiteSettingsFileName : ProductSetting<string>, IUserSiteSettingsFileName
    {
        public UserSiteSettingsFileName()
            : base("UserSiteSettings.xml")
        {
        }
    }
}
