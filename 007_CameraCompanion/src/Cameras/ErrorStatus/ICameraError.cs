using CameraCompanion.Configuration.ConfigurationTasks;
using Common.Telemetry;

namespace CameraCompanion.Cameras.ErrorStatus
{
    /// <summary>
    /// A reported camera problem that carries enough state to decide whether it should still be
    /// shown and tracked.
    /// </summary>
    public interface ICameraError : ITrackedItem
    {
        /// <summary>
        /// Camera data.
        /// </summary>
        Camera Camera { get; }

        /// <summary>
        /// Flag telling if device is reachable.
        /// </summary>
        bool IsDeviceReachable { get; }

        /// <summary>
        /// The STP configuration status.
        /// </summary>
        ConfigurationStatus ConfigurationStatus { get; }
    }
}
