/*
 * Read-only boolean setting that tells whether cloud storage is enabled.
 */
using Common.Settings;

namespace CameraCompanion.Common.FeatureSettings
{
    internal interface ICloudStorageEnabledSetting : IReadSetting<bool>
    {
    }
}
