/*
 * Maps a notification event type and video source index to an immutable list of event topic
 * strings.
 */
using System.Collections.Immutable;
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.NorraRia.Devices.Events
{
    internal interface IEventTopicProvider
    {
        IImmutableList<string> GetEventTopics(NotificationEventType notificationEventType, uint videoSourceIndex);
    }
}
