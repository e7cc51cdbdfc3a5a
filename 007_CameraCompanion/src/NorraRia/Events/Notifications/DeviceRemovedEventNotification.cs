/*
 * Immutable carrier of the ID of a device that was removed.
 */
#pragma warning disable CS1591

using CameraCompanion.Devices;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    internal sealed class DeviceRemovedEventNotification
    {
        public DeviceRemovedEventNotification(DeviceId deviceId)
        {
            DeviceId = deviceId;
        }

        public DeviceId DeviceId { get; }
    }
}
