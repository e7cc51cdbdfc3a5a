/*
 * Adds, removes and checks the event topics that a notification type needs on a device, and
 * broadcasts each successful change to subscribers. The topic strings come from
 * IEventTopicProvider for a notification type and video source index, and every device call goes
 * through IDevicesClientWrapper. Adding and removing start one call per topic in parallel and
 * succeed only if every call succeeds. A successful change is then pushed as a
 * DeviceEventTopicChangedNotification through the shared subject exposed as
 * DeviceEventTopicChanged. Dispose disposes that subject, so no notification may be pushed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Configuration.Notifications;
using CameraCompanion.Wrappers.Connect.Devices;
using Common;

namespace CameraCompanion.NorraRia.Devices.Events.Private
{
    [SingleInstance]
    internal sealed class DeviceEventConfigurationService : IDeviceEventConfigurationService, IDisposable
    {
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly IEventTopicProvider eventTopicProvider;
        /// <summary>
        /// One subject is shared by the add, remove and notify paths; Rx delivers each OnNext to
        /// subscribers synchronously on the calling thread.
        /// </summary>
        private readonly Subject<DeviceEventTopicChangedNotification> subject = new Subject<DeviceEventTopicChangedNotification>();

        public DeviceEventConfigurationService(IDevicesClientWrapper devicesClientWrapper, IEventTopicProvider eventTopicProvider)
        {
            this.devicesClientWrapper = devicesClientWrapper;
            this.eventTopicProvider = eventTopicProvider;
        }

        /// <inheritdoc />
        public IObservable<DeviceEventTopicChangedNotification> DeviceEventTopicChanged => subject;

        public async Task<bool> AddEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // Each topic's add call starts at once and WhenAll waits for all of them, giving one
            // bool per topic in the order the provider returned the topics.
            var success = await Task.WhenAll(
                eventTopicProvider.GetEventTopics(notificationEventType, videoSourceIndex)
                    .Select(topic => AddDeviceEventTopicAsync(serialNumber, topic, ct)));

            // Any() handles the empty case: All() is true for an empty array, so a notification
            // type with no topics would otherwise report success and notify without touching the
            // device.
            if (success.Any() && success.All(r => r))
            {
                NotifyDeviceEventTopicChanged(serialNumber, videoSourceIndex, notificationEventType, true);
                Log.Info($"Added event topics for {notificationEventType} for {serialNumber}, video source index {videoSourceIndex}");
                return true;
            }

            return false;
        }

        public async Task<bool> RemoveEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // The device's current topics are fetched once and shared by every per-topic removal,
            // which needs each topic's device Id rather than its string; a null result makes every
            // removal treat its topic as absent.
            var topicsOnDevice = await devicesClientWrapper.GetDeviceEventTopicsAsync(serialNumber, ct);
            var success = await Task.WhenAll(
                eventTopicProvider.GetEventTopics(notificationEventType, videoSourceIndex)
                    .Select(topic => RemoveDeviceEventTopicAsync(serialNumber, topicsOnDevice, topic, ct)));

            // As when adding, an empty topic list returns false and sends no notification.
            if (success.Any() && success.All(r => r))
            {
                NotifyDeviceEventTopicChanged(serialNumber, videoSourceIndex, notificationEventType, false);
                Log.Info($"Removed event topics for {notificationEventType} for {serialNumber}, VSI {videoSourceIndex}");
                return true;
            }

            return false;
        }

        public async Task<EventTopicsStatus> HasEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            var topicsOnDevice = await devicesClientWrapper.GetDeviceEventTopicsAsync(serialNumber, ct);
            // A null list means the device topics could not be read, and this is reported as
            // Unknown rather than NoTopics.
            if (topicsOnDevice == null)
            {
                return EventTopicsStatus.Unknown;
            }

            var expectedTopics = eventTopicProvider.GetEventTopics(notificationEventType, videoSourceIndex);
            var topicsOnDeviceTopics = topicsOnDevice.Select(t => t.Topic);

            // Counts the distinct expected topics found on the device, and HasTopics needs all of
            // them. For example, Vmd expects two topics, so a device holding only the VMD topic
            // gives 1 of 2 and the result is NoTopics. An empty expected list gives 0 == 0 and
            // counts as HasTopics.
            var commonTopics = topicsOnDeviceTopics.Intersect(expectedTopics).Count();
            if (commonTopics == expectedTopics.Count)
            {
                return EventTopicsStatus.HasTopics;
            }

            return EventTopicsStatus.NoTopics;
        }

        /// <inheritdoc />
        public void NotifyDeviceEventTopicChanged(SerialNumber serialNumber, uint videoSourceIndex, NotificationEventType notificationEventType, bool enableTopic)
        {
            // The add and remove methods also call this, and only after every topic call
            // succeeded; enableTopic is true for added topics and false for removed ones.
            subject.OnNext(new DeviceEventTopicChangedNotification(serialNumber, videoSourceIndex, notificationEventType, enableTopic));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            subject.Dispose();
        }

        /// <summary>
        /// Wraps one add call so each failing topic is logged separately; the bool goes unchanged
        /// into the WhenAll result.
        /// </summary>
        private async Task<bool> AddDeviceEventTopicAsync(SerialNumber serialNumber, string topic, CancellationToken ct)
        {
            var success = await devicesClientWrapper.AddDeviceEventTopicAsync(serialNumber, topic, ct);
            if (!success)
            {
                Log.Warn($"Could not add topic: {topic} for device {serialNumber}.");
            }

            return success;
        }

        private async Task<bool> RemoveDeviceEventTopicAsync(SerialNumber serialNumber, IReadOnlyList<DeviceEventTopicInfo> topicsOnDevice, string topic, CancellationToken ct)
        {
            // SingleOrDefault throws if the device lists the same topic string more than once; a
            // null device list yields null here.
            var topicOnDevice = topicsOnDevice?.SingleOrDefault(d => d.Topic == topic);
            if (topicOnDevice == null)
            {
                Log.Info($"Attempted to remove {topic} from {serialNumber}, but topic did not exist on device.");
                // A topic that is already absent counts as removed, so removing the same topics
                // twice still succeeds and notifies again.
                return true;
            }

            var success = await devicesClientWrapper.RemoveDeviceEventTopicAsync(serialNumber, topicOnDevice.Id, ct);
            if (!success)
            {
                Log.Warn($"Could not remove topic: {topic} for device {serialNumber}.");
            }

            return success;
        }
    }
}
