/*
 * Manages schedules for notification events at two levels. Site schedules are keyed by
 * NotificationEventType and come with a change observable. Device schedules are addressed by
 * device and video source index. Door stations have their own call that takes no schedule.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.Devices.Schedules
{
    public interface IScheduleService
    {
        IObservable<SiteScheduleNotification> SiteScheduleChanged { get; }

        Task<bool> SetSiteScheduleForEventAsync(Schedule schedule, CancellationToken ct);

        Task<bool> DeleteSiteScheduleForEventAsync(NotificationEventType notificationEventType, CancellationToken ct);

        Task<bool> SetDeviceScheduleForSupportedEventAsync(Device device, uint videoSourceIndex,
            Schedule schedule, CancellationToken ct);

        Task<bool> SetDeviceScheduleForEventAsync(Device device, uint videoSourceIndex, Schedule schedule,
            CancellationToken ct);

        /// <summary>
        /// Returns the schedule itself rather than the boolean the setters return.
        /// </summary>
        Task<Schedule> TryGetSiteScheduleForEventAsync(NotificationEventType notificationEventType, CancellationToken ct);

        Task<bool> SetDoorStationScheduleAsync(Device device, CancellationToken ct);
    }
}
