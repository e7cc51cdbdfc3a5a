/*
 * Declares an internal class with no members or state.
 */
using CameraCompanion.Configuration.Notifications.Schedules;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private
{
    internal class TimeslotChangedNotification
    {
    }
}
