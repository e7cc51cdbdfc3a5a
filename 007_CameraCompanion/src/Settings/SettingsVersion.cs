/*
 * Supplies the fixed settings version number 2 as a setting.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SettingsVersion : ProductSetting<int>, ISettingsVersion
    {
        public SettingsVersion()
            : base(2)
        {
        }
    }
}
