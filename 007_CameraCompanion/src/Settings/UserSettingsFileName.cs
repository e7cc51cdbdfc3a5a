/*
 * Supplies the constant file name UserSettings.xml as a product setting value.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class UserSettingsFileName : ProductSetting<string>, IUserSettingsFileName
    {
        public UserSettingsFileName()
            : base("UserSettings.xml")
        {
        }
    }
}
