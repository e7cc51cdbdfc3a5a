using System;

namespace CameraCompanion.Metadata.SystemReady
{
    /// <summary>
    /// Configurable time-out for waiting on system ready state of a child device.
    /// </summary>
    public interface ISystemReadyTimeoutSetting
    {
        /// <summary>
        /// The time-out configured for system ready service.
        /// </summary>
        TimeSpan Timeout { get; }
    }
}
