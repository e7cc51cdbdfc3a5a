/*
 * Checks asynchronously whether a device has a given notification event type, and maps an
 * application name to an event type using the Try pattern.
 */
using System.Threading.Tasks;
using System.Threading;
using CameraCompanion.Devices;
using CameraCompanion.Configuration.Notifications.Private;

namespace CameraCompanion.Configuration.Notifications
{
    /// <summary>
    /// Implemented by NotificationEventTypeService.
    /// </summary>
    internal interface INotificationEventTypeService
    {
        Task<bool> HasNotificationEventTypeAsync(Device device, NotificationEventType notificationEventType, CancellationToken ct);

        /// <summary>
        /// TryGetEventType takes neither a device nor a cancellation token.
        /// </summary>
        bool TryGetEventType(string applicationName, out NotificationEventType eventType);
    }
}
