/*
 * Treats every notification event type as scheduled except DoorStation, the only entry in the
 * exclusion list.
 */
using System.Linq;

namespace CameraCompanion.Configuration.Notifications
{
    public static class NotificationEventTypeExtensions
    {
        private static readonly NotificationEventType[] NonScheduledNotificationEventTypes =
        {
            NotificationEventType.DoorStation
        };

        public static bool IsScheduledNotificationEventType(this NotificationEventType notificationEventType)
        {
            // Any value not in the array returns true.
            return NonScheduledNotificationEventTypes.Contains(notificationEventType) == false;
        }
    }
}
