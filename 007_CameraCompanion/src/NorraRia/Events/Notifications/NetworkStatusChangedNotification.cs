using NorraRia.Common;
using Common;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that an <see cref="IAgentSettings"/> status has changed. Contains agent data.
    /// </summary>
    internal sealed class AgentNetworkStatusChangedNotification : NetworkStatusChangedNotificationBase
    {
        /// <inheritdoc />
        public AgentNetworkStatusChangedNotification(string id, NetworkStatus newStatus) : base(id, newStatus)
        {
        }
    }

    /// <summary>
    /// Notification that a <see cref="Devices.Device"/> status has changed. Contains device data.
    /// </summary>
    internal sealed class DeviceNetworkStatusChangedNotification : NetworkStatusChangedNotificationBase
    {
        /// <inheritdoc />
        public DeviceNetworkStatusChangedNotification(SerialNumber serialNumber, string id, NetworkStatus newStatus) : base(id, newStatus)
        {
            // The serial number sits alongside the base Id, so subscribers can match the device
            // either way.
            SerialNumber = serialNumber;
        }

        /// <inheritdoc />
        public SerialNumber SerialNumber { get; }
    }

    /// <summary>
    /// Holds the shared fields for status changes. Subclasses add data that identifies the entity,
    /// such as a serial number.
    /// </summary>
    internal abstract class NetworkStatusChangedNotificationBase
    {
        /// <summary>
        /// Base class for network connection notifications.
        /// </summary>
        protected NetworkStatusChangedNotificationBase(string id, NetworkStatus newStatus)
        {
            Id = id;
            NewStatus = newStatus;
        }

        /// <summary>The id of the updated entity.</summary>
        public string Id { get; }

        /// <summary>The new status value.</summary>
        public NetworkStatus NewStatus { get; }
    }
}
