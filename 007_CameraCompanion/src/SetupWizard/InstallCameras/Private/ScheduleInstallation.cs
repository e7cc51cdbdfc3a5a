/*
 * Copies site-wide notification schedules onto a newly installed device. For each notification
 * event type marked as scheduled, it asks the schedule service for the site schedule. When that
 * schedule has at least one time slot, it pushes it to the given video source and reports progress
 * and failure through the mediator.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Notifications;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Schedules;
using CameraCompanion.SetupWizard.Finish;
using Common.Mediating;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    internal class ScheduleInstallation : IScheduleInstallation
    {
        private readonly IScheduleService scheduleService;
        private readonly IMediator mediator;

        public ScheduleInstallation(IScheduleService scheduleService, IMediator mediator)
        {
            this.scheduleService = scheduleService;
            this.mediator = mediator;
        }

        public async Task SetupSchedulesAsync(Device device, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            // The event list is rebuilt from the enum on each call. Types are handled one after
            // another, and a false result for one type does not stop the rest.
            foreach (NotificationEventType eventType in GetNotificationEventTypesWithSchedules())
            {
                Schedule? siteSchedule = await scheduleService.TryGetSiteScheduleForEventAsync(eventType, ct);
                // A null schedule and one with no time slots are treated alike: nothing is sent to
                // the device and only an info line is logged.
                if (siteSchedule != null && siteSchedule.TimeSlots.Any())
                {
                    mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, DeviceInstallationStatus.SettingUpNotificationSchedule));
                    Log.Info($"Setting up schedule for {eventType} on {device.SerialNumber}");
                    bool success = await scheduleService.SetDeviceScheduleForSupportedEventAsync(device, videoSourceIndex, siteSchedule, ct);
                    // Failure here is a false return, not an exception. It is logged as an error
                    // and published with StatusType.Error, while exceptions thrown by the service
                    // leave the loop.
                    if (!success)
                    {
                        Log.Error($"Failed to set existing schedule for {eventType} on {device.SerialNumber}");
                        mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, DeviceInstallationStatus.FailedToSetUpNotificationSchedule, statusType: StatusType.Error));
                    }
                }
                else
                {
                    Log.Info($"No site schedule exists for {eventType} to set on {device.SerialNumber}");
                }
            }
        }

        /// <summary>
        /// Keeps every NotificationEventType value for which IsScheduledNotificationEventType is
        /// true, in the order Enum.GetValues returns them, as an immutable list.
        /// </summary>
        public static IImmutableList<NotificationEventType> GetNotificationEventTypesWithSchedules()
        {
            return Enum.GetValues(typeof(NotificationEventType)).Cast<NotificationEventType>().Where(n => n.IsScheduledNotificationEventType()).ToImmutableArray();
        }
    }
}
