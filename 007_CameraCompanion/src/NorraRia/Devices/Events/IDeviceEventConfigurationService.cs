/*
 * Adds, removes and checks the event topics of one device for a notification event type and video
 * source index, and exposes topic changes as an observable. Checking yields an EventTopicsStatus
 * rather than a bool. The synchronous notify method takes the video source index before the event
 * type, the reverse of the async methods, so arguments must be placed with care.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Notifications;
using Common;

namespace CameraCompanion.NorraRia.Devices.Events
{
    internal interface IDeviceEventConfigurationService
    {
        IObservable<DeviceEventTopicChangedNotification> DeviceEventTopicChanged { get; }

        Task<bool> AddEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct);

        Task<bool> RemoveEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct);

        Task<EventTopicsStatus> HasEventTopicsAsync(SerialNumber serialNumber, NotificationEventType notificationEventType, uint videoSourceIndex, CancellationToken ct);

        void NotifyDeviceEventTopicChanged(SerialNumber serialNumber, uint videoSourceIndex, NotificationEventType notificationEventType, bool enableTopic);
    }
}
