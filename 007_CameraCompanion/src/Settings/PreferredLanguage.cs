/*
 * Application-wide preferred language string. It is seeded with null, so readers must allow for no
 * stored choice.
 */
using Common.Localization;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class PreferredLanguage : ApplicationSetting<string>, IPreferredLanguageSetting
    {
        public PreferredLanguage() : base(null)
        {
        }
    }
}
