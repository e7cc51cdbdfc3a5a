using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Read-only feature flag for cloud storage.
    /// </summary>
    internal interface ICloudStorageEnabledSetting : IReadSetting<bool>
    {
    }
}
