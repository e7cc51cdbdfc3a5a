/*
 * Pure predicates that turn configuration status notifications into can-act decisions for UI
 * commands. Each configurable check builds on its matching reachable check, so an incomplete
 * status is never configurable.
 */
using CameraCompanion.Cameras.Status;

namespace CameraCompanion.Common.UI.Commands
{
    internal static class CommandPredicates
    {
        public static bool DeviceIsReachable(DeviceConfigurationStatusNotification status)
        {
            // Device reachability rests on completion alone; unlike the camera variant, no error
            // object is consulted.
            return status.IsComplete;
        }

        public static bool DeviceIsConfigurable(DeviceConfigurationStatusNotification status)
        {
            return (DeviceIsReachable(status) && status.IsConfigurable);
        }

        /// <summary>
        /// Determines whether a camera is reachable, considering the provided <paramref name="status"/> notification.
        /// </summary>
        /// <param name="status">Camera configurational status</param>
        /// <returns>
        /// Camera is reachable if status started AND finished with either no errors or and error object listing the device as reachable
        /// </returns>
        public static bool CameraIsReachable(CameraConfigurationStatusNotification status)
        {
            // A null Error falls back to true, so a complete status with no error counts as
            // reachable, while an incomplete status is false whatever Error holds.
            return (status.IsComplete && (status.Error?.IsDeviceReachable ?? true));
        }

        /// <summary>
        /// Determines whether a camera is configurable, considering the provided <paramref name="status"/> notification.
        /// </summary>
        /// <param name="status">Camera configurational status</param>
        /// <returns>
        /// Camera is configurable if it's reachable (by definition, also a device is reachable) AND its configurable state is TRUE
        /// </returns>
        public static bool CameraIsConfigurable(CameraConfigurationStatusNotification status)
        {
            return (CameraIsReachable(status) && status.IsConfigurable);
        }
    }
}
