/*
 * Application setting for the live view high-quality timeout. It is seeded with a new
 * HighQualityTimeoutSerializable instance.
 */
using CameraCompanion.LiveView;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class HighQualityTimeoutSetting : ApplicationSetting<HighQualityTimeoutSerializable>,
        IHighQualityTimeoutSetting
    {
        public HighQualityTimeoutSetting() : base(new HighQualityTimeoutSerializable())
        {
        }
    }
}
