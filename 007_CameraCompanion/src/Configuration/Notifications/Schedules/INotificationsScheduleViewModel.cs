using System;
namespace CameraCompanion.Configuration.Notifications.Schedules
{
    /// <summary>
    /// View model for one event type's weekly notification schedule; every edit to the time slots is
    /// pushed to the schedule service shortly after it happens, and the schedules of the other event
    /// types are offered as templates.
    /// </summary>
    internal interface INotificationsScheduleViewModel : IDisposable
    {
    }
}
