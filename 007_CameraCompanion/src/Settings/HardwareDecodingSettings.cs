/*
 * Application setting for hardware decoding. It is seeded with a new HardwareDecodingSerializable,
 * whose own initializers set its fields.
 */
using CameraCompanion.Media.Video;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class HardwareDecodingSettings : ApplicationSetting<HardwareDecodingSerializable>, IHardwareDecodingSetting
    {
        public HardwareDecodingSettings() : base(new HardwareDecodingSerializable())
        {
        }
    }
}
