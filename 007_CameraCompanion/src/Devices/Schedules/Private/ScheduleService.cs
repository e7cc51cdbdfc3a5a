/*
 * Keeps per-event-type notification schedules the same on every camera in the site and caches them
 * in memory. Site-wide set and delete run on all cameras in parallel. They publish on
 * SiteScheduleChanged only when every camera reports success. Reads go through
 * TryGetSiteScheduleForEventAsync, which returns the cached schedule or else fetches it from the
 * first supporting camera and caches it. All methods share the cache under scheduleCacheLock, and
 * it is cleared when the session notifier reports a session ending.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

using CameraCompanion.NorraRia.Devices.Events;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Notifications;
using CameraCompanion.Configuration.Notifications.Schedules.Private;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Wrappers.Connect.Notifications;
using CameraCompanion.Wrappers.IcalNet;

namespace CameraCompanion.Devices.Schedules.Private
{
    [SingleInstance]
    internal class ScheduleService : IScheduleService, IDisposable
    {
        private readonly INotifierClientWrapper notifierClientWrapper;
        private readonly IIcalNetWrapper icalNetWrapper;
        private readonly ITimeZoneService timeZoneService;
        private readonly IEventTopicProvider eventTopicProvider;
        private readonly INotificationEventTypeService notificationEventTypeService;
        private readonly IDeviceEventConfigurationService deviceEventConfigurationService;
        private readonly ICameraService cameraService;
        private readonly Subject<SiteScheduleNotification> subject;
        /// <summary>
        /// Holds one schedule per event type. Set and read paths fill it, and deleting that type or
        /// ending the session empties it. Guarded by scheduleCacheLock.
        /// </summary>
        private readonly Dictionary<NotificationEventType, Schedule> scheduleCache;
        private readonly object scheduleCacheLock = new object();
        private readonly IDisposable sessionEndingObservable;
        /// <summary>
        /// Serializes whole cache-miss lookups, which contain awaits that a plain lock cannot span.
        /// </summary>
        private readonly AsyncLock getSiteScheduleFromCacheAsyncLock = new AsyncLock();

        public ScheduleService(INotifierClientWrapper notifierClientWrapper,
            ICameraService cameraService,
            IIcalNetWrapper icalNetWrapper,
            ITimeZoneService timeZoneService,
            IEventTopicProvider eventTopicProvider,
            INotificationEventTypeService notificationEventTypeService,
            IDeviceEventConfigurationService deviceEventConfigurationService,
            ISessionNotifier sessionNotifier)
        {
            this.notifierClientWrapper = notifierClientWrapper;
            this.cameraService = cameraService;
            this.icalNetWrapper = icalNetWrapper;
            this.timeZoneService = timeZoneService;
            this.eventTopicProvider = eventTopicProvider;
            this.notificationEventTypeService = notificationEventTypeService;
            this.deviceEventConfigurationService = deviceEventConfigurationService;
            subject = new Subject<SiteScheduleNotification>();
            scheduleCache = new Dictionary<NotificationEventType, Schedule>();
            // Only Ending notifications are handled; they clear the cache so later reads go back
            // to the devices.
            sessionEndingObservable = sessionNotifier.SessionChanged.Where(s => s.SessionNotificationType == SessionNotificationType.Ending).Subscribe(s => OnSessionEnding());
        }

        public IObservable<SiteScheduleNotification> SiteScheduleChanged
        {
            get
            {
                return subject;
            }
        }

        public void Dispose()
        {
            subject.Dispose();
            sessionEndingObservable.Dispose();
        }

        public async Task<bool> SetSiteScheduleForEventAsync(Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(schedule);

            // All cameras are updated at once. A camera whose device lacks the event type counts
            // as success.
            var results = await Task.WhenAll(cameraService.Cameras.Select(c => SetDeviceScheduleForSupportedEventAsync(c.Device, c.VideoSourceIndex, schedule, ct)));
            // One failure suppresses the change notification, and cameras already updated are not
            // rolled back.
            if(results.Any(r => !r))
            {
                return false;
            }

            subject.OnNext(new SiteScheduleChangedNotification(schedule.NotificationEventType, schedule));
            return true;
        }

        public async Task<bool> DeleteSiteScheduleForEventAsync(NotificationEventType notificationEventType, CancellationToken ct)
        {
            lock(scheduleCacheLock)
            {
                // The cache entry is removed before any device call, so it stays removed even if a
                // device delete fails.
                _ = scheduleCache.Remove(notificationEventType);
            }

            var results = await Task.WhenAll(cameraService.Cameras.Select(c => DeleteDeviceScheduleAsync(c.Device, c.VideoSourceIndex, notificationEventType, ct)));
            if(results.Any(r => !r))
            {
                return false;
            }

            subject.OnNext(new SiteScheduleDeletedNotification(notificationEventType));
            return true;
        }

        /// <summary>
        /// Returns true without writing when the device does not report the event type, so cameras
        /// without it do not fail a site-wide set.
        /// </summary>
        public async Task<bool> SetDeviceScheduleForSupportedEventAsync(Device device, uint videoSourceIndex, Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(schedule);

            if(!await notificationEventTypeService.HasNotificationEventTypeAsync(device, schedule.NotificationEventType, ct))
            {
                return true;
            }

            return await SetDeviceScheduleForEventAsync(device, videoSourceIndex, schedule, ct);
        }

        public async Task<bool> SetDeviceScheduleForEventAsync(Device device, uint videoSourceIndex, Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(schedule);

            lock(scheduleCacheLock)
            {
                // The cache is updated before the slot check and the device writes, so it holds
                // this schedule even when the method then returns false.
                scheduleCache[schedule.NotificationEventType] = schedule;
            }

            // A schedule with no time slots is not sent to the device and reports failure.
            if(!schedule.TimeSlots.Any())
            {
                return false;
            }

            var allTopicsSet = true;
            // Each topic for this event type and video source is written in turn. A failing topic
            // does not stop the rest; it only makes the overall result false.
            foreach(var topic in eventTopicProvider.GetEventTopics(schedule.NotificationEventType, videoSourceIndex))
            {
                if(!await SetDeviceScheduleAsync(device, schedule, topic, ct))
                {
                    allTopicsSet = false;
                }
            }

            return allTopicsSet;
        }

        public async Task<bool> SetDoorStationScheduleAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // Door station topics are requested for video source uint.MinValue, which is zero.
            var doorStationTopics = eventTopicProvider.GetEventTopics(NotificationEventType.DoorStation, uint.MinValue);

            // Builds an always-on schedule from the predefined entry named by the localized Always
            // resource. Single throws unless exactly one entry matches.
            var doorStationSchedule = new Schedule(StaticCollections
                    .PredefinedSchedules
                    .Single(s => s.Name == Properties.Resources.PredefinedSchedules_Always).Timeslots.ToImmutableArray(),
                NotificationEventType.DoorStation,
                timeZoneService.LocalTimeZoneLocation
            );

            var iCalendarDefinition = icalNetWrapper.CreateCalendar(doorStationSchedule);
            var result = true;
            foreach(var topic in doorStationTopics)
            {
                if(!await notifierClientWrapper.SetScheduleAsync(device, iCalendarDefinition, topic, ct))
                {
                    Log.Warn($"Failed to set topic '{topic}' on device {device}.");
                    result = false;
                }
            }

            return result;
        }

        public async Task<Schedule> TryGetSiteScheduleForEventAsync(NotificationEventType notificationEventType, CancellationToken ct)
        {
            // A second caller waiting here for the same missing type usually finds the value the
            // first caller cached.
            using(await getSiteScheduleFromCacheAsyncLock.LockAsync(ct))
            {
                lock(scheduleCacheLock)
                {
                    if(scheduleCache.TryGetValue(notificationEventType, out Schedule sch))
                    {
                        Log.Debug($"Schedule for {notificationEventType} found in cache.");
                        return sch;
                    }
                }

                // Support checks for all unique camera devices run at once with
                // CancellationToken.None, so ct only affects the lock wait and the schedule
                // fetches.
                var notificationEventTypeTasks = ImmutableArray.CreateBuilder<(Device, Task<bool>)>();
                foreach(var cameraDevice in cameraService.UniqueCameraDevices)
                {
                    notificationEventTypeTasks.Add((cameraDevice, notificationEventTypeService.HasNotificationEventTypeAsync(cameraDevice, notificationEventType, CancellationToken.None)));
                }

                await Task.WhenAll(notificationEventTypeTasks.Select(t => t.Item2));
                // Takes the first device in camera order that supports the event type. When none
                // does, FirstOrDefault yields a default tuple, whose device is null.
                var device = notificationEventTypeTasks.FirstOrDefault(t => t.Item2.Result).Item1;

                if(device == null)
                {
                    Log.Info($"No device in site with support for {notificationEventType} to retrieve site schedule.");
                    return null;
                }

                // Topics are requested for video source 0 only. The first topic whose stored
                // calendar parses for this event type is cached and returned.
                var topics = eventTopicProvider.GetEventTopics(notificationEventType, 0);
                foreach(var topic in topics)
                {
                    var schedule = await notifierClientWrapper.GetScheduleAsync(device, topic, ct);
                    if(schedule != null && icalNetWrapper.TryParseCalendar(schedule, notificationEventType, out var s))
                    {
                        lock(scheduleCacheLock)
                        {
                            scheduleCache[notificationEventType] = s;
                        }

                        return s;
                    }
                }

                Log.Info($"Unable to retrieve site schedule for {device}.");
                return null;
            }
        }

        private async Task<bool> DeleteDeviceScheduleAsync(Device device, uint videoSourceIndex, NotificationEventType notificationEventType, CancellationToken ct)
        {
            // The device's event topic configuration is removed before the schedules stored on the
            // device.
            await deviceEventConfigurationService.RemoveEventTopicsAsync(device.SerialNumber, notificationEventType, videoSourceIndex, ct);
            foreach(var topic in eventTopicProvider.GetEventTopics(notificationEventType, videoSourceIndex))
            {
                // Stops at the first failed topic, leaving later topics on this device untouched.
                if(!await notifierClientWrapper.DeleteScheduleAsync(device, topic, ct))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A new iCalendar definition is built on each call, so every topic write creates its own
        /// calendar.
        /// </summary>
        private Task<bool> SetDeviceScheduleAsync(Device device, Schedule schedule, string topic, CancellationToken ct)
        {
            var iCalendarDefinition = icalNetWrapper.CreateCalendar(schedule);
            return notifierClientWrapper.SetScheduleAsync(device, iCalendarDefinition, topic, ct);
        }

        private void OnSessionEnding()
        {
            lock(scheduleCacheLock)
            {
                scheduleCache.Clear();
            }
        }
    }
}
