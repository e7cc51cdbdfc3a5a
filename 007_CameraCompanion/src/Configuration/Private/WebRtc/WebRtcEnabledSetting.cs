/*
 * Boolean application setting that enables the WebRTC command, defaulting to Features.IsPreview.
 */
using Common.FeatureToggling;
using Common.Settings;

namespace CameraCompanion.Configuration.Private.WebRtc
{
    internal class WebRtcEnabledSetting : ApplicationSetting<bool>, IWebRtcEnabledSetting
    {
        public WebRtcEnabledSetting() : base(Features.IsPreview)
        { }
    }
}
