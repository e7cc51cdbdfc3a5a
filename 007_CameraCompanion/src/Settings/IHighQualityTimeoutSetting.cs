using CameraCompanion.LiveView;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for the high quality timeout.
    /// </summary>
    internal interface IHighQualityTimeoutSetting : IReadWriteSetting<HighQualityTimeoutSerializable>
    {
    }
}
