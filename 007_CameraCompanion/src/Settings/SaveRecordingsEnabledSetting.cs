/*
 * Application-wide flag for whether saving recordings is enabled, starting as true.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class SaveRecordingsEnabledSetting : ApplicationSetting<bool>, ISaveRecordingsEnabledSetting
    {
        public SaveRecordingsEnabledSetting() : base(true)
        {
        }
    }
}
