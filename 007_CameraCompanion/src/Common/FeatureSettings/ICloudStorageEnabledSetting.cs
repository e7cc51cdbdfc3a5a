using Common.Settings;

namespace CameraCompanion.Common.FeatureSettings
{
    /// <summary>
    /// Whether the cloud storage feature is on.
    /// </summary>
    internal interface ICloudStorageEnabledSetting : IReadSetting<bool>
    {
    }
}
