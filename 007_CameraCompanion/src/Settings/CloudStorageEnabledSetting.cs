/*
 * Read-only application flag for whether cloud storage is enabled, starting as false.
 */
using CameraCompanion.Common.FeatureSettings;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class CloudStorageEnabledSetting : ApplicationReadOnlySetting<bool>, ICloudStorageEnabledSetting
    {
        public CloudStorageEnabledSetting() : base(false)
        {
        }
    }
}
