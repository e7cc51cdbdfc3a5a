using Common.FeatureToggling;
using Common.Settings;

namespace CameraCompanion.Configuration.Private.WebRtc
{
    /// <summary>
    /// Implemented by WebRtcEnabledSetting.
    /// </summary>
    internal interface IWebRtcEnabledSetting : IReadWriteSetting<bool>
    {
    }
}
