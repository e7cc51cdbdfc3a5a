using Common.Settings;

namespace CameraCompanion.LiveView
{
    internal interface IHighQualityTimeoutSetting : IReadWriteSetting<HighQualityTimeoutSerializable>
    {
    }
}
