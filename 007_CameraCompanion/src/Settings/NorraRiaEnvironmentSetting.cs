/*
 * Read-only application string for the NorraRia environment, set to prod.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class NorraRiaEnvironmentSetting : ApplicationReadOnlySetting<string>, INorraRiaEnvironmentSetting
    {
        public NorraRiaEnvironmentSetting() : base("prod")
        {
        }
    }
}
