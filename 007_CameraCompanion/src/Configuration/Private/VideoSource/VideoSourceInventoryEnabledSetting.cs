/*
 * Boolean application setting for video source inventory, off by default.
 */
using Common.Settings;

namespace CameraCompanion.Configuration.Private.VideoSource
{
    internal class VideoSourceInventoryEnabledSetting : ApplicationSetting<bool>, IVideoSourceInventoryEnabledSetting
    {
        public VideoSourceInventoryEnabledSetting() : base(false)
        { }
    }
}
