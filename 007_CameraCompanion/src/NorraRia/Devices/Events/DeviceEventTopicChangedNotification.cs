using CameraCompanion.Configuration.Notifications;
using Common;

namespace CameraCompanion.NorraRia.Devices.Events
{
    /// <summary>
    /// Wrapper class that informs a device's serial number and a added/removed notification topic.
    /// </summary>
    public class DeviceEventTopicChangedNotification
    {
        /// <param name="serialNumber">The unique serial number for the event.</param>
        /// <param name="videoSourceIndex">The video source (VSI) for the event.</param>
        /// <param name="notificationEventType">The video analytics application that triggered the event change.</param>
        /// <param name="topicIsEnabled">Whether the event topic is enabled (true) or removed (false).</param>
        public DeviceEventTopicChangedNotification(SerialNumber serialNumber, uint videoSourceIndex, NotificationEventType notificationEventType, bool topicIsEnabled)
        {
            // Values are stored as given without validation, so subscribers must handle whatever
            // the publisher passes.
            SerialNumber = serialNumber;
            // This is the zero-based video source index, not the one-based camera number embedded
            // in topic strings.
            VideoSourceIndex = videoSourceIndex;
            NotificationEventType = notificationEventType;
            // True means the topics were added; false means they were removed.
            TopicIsEnabled = topicIsEnabled;
        }

        /// <summary>The serial number for the device.</summary>
        public SerialNumber SerialNumber { get; }
        /// <summary>The video source (VSI) for the device.</summary>
        public uint VideoSourceIndex { get; }
        /// <summary>The video analytics application that triggered the event change.</summary>
        public NotificationEventType NotificationEventType { get; }
        /// <summary>Determines if the event topic was enabled or removed.</summary>
        public bool TopicIsEnabled { get; }
    }
}
