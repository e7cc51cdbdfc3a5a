/*
 * Maps a notification type and video source index to the fully qualified event topic strings a
 * device must carry for that type. Most analytics topics embed a camera number derived from the
 * index by ToCameraIndex. The door station and I/O topics are fixed strings that ignore the index.
 * A type with no case in the switch produces an empty list.
 */
using System.Collections.Immutable;
using CameraCompanion.Configuration.Notifications;

namespace CameraCompanion.NorraRia.Devices.Events.Private
{
    internal sealed class EventTopicProvider : IEventTopicProvider
    {
        public IImmutableList<string> GetEventTopics(NotificationEventType notificationEventType, uint videoSourceIndex)
        {
            var builder = ImmutableArray.CreateBuilder<string>();

            switch (notificationEventType)
            {
                // Vmd expects both a VMD topic and a VMDLite topic, so a device counts as having
                // Vmd topics only when both are present.
                case NotificationEventType.Vmd:
                    builder.Add(GetVmd4Topic(videoSourceIndex));
                    builder.Add(GetVmdLiteTopic(videoSourceIndex));
                    break;
                case NotificationEventType.FenceGuard:
                    builder.Add(GetFenceGuardTopic(videoSourceIndex));
                    break;
                case NotificationEventType.LoiteringGuard:
                    builder.Add(GetLoiteringGuardTopic(videoSourceIndex));
                    break;
                case NotificationEventType.MotionGuard:
                    builder.Add(GetMotionGuardTopic(videoSourceIndex));
                    break;
                // Both door station topics are fixed and do not depend on videoSourceIndex.
                case NotificationEventType.DoorStation:
                    builder.Add("[http://www.telvonex.com/2009/event/topics]:Call/StateChange");
                    builder.Add("[http://www.onvif.org/ver10/topics]:Device/Trigger/Relay");
                    break;
                case NotificationEventType.ObjectAnalytics:
                    builder.Add(GetObjectAnalyticsTopic(videoSourceIndex));
                    break;
                case NotificationEventType.IOEvent:
                    builder.Add("[http://www.onvif.org/ver10/topics]:Device/Trigger/DigitalInput");
                    break;
            }

            // The builder becomes an immutable array, so callers cannot change the returned list.
            return builder.ToImmutable();
        }

        private static string GetFenceGuardTopic(uint videoSourceIndex)
        {
            return $"[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/FenceGuard/Camera{ToCameraIndex(videoSourceIndex)}ProfileANY";
        }

        private static string GetLoiteringGuardTopic(uint videoSourceIndex)
        {
            return $"[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/LoiteringGuard/Camera{ToCameraIndex(videoSourceIndex)}ProfileANY";
        }

        private static string GetMotionGuardTopic(uint videoSourceIndex)
        {
            return $"[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/MotionGuard/Camera{ToCameraIndex(videoSourceIndex)}ProfileANY";
        }

        private static string GetObjectAnalyticsTopic(uint videoSourceIndex)
        {
            // Unlike the other analytics topics, this one uses a Device segment and a ScenarioANY
            // suffix; index 0 gives ObjectAnalytics/Device1ScenarioANY.
            return $"[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/ObjectAnalytics/Device{ToCameraIndex(videoSourceIndex)}ScenarioANY";
        }

        private static string GetVmd4Topic(uint videoSourceIndex)
        {
            return $"[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/VMD/Camera{ToCameraIndex(videoSourceIndex)}ProfileANY";
        }

        private static string GetVmdLiteTopic(uint videoSourceIndex)
        {
            // The VMDLite topic nests a second namespace prefix inside a VideoAnalytics path;
            // index 2 gives .../VMDLite/Camera3ProfileANY.
            return $"[http://www.onvif.org/ver10/topics]:VideoAnalytics/[http://www.telvonex.com/2009/event/topics]:VMDLite/Camera{ToCameraIndex(videoSourceIndex)}ProfileANY";
        }

        // Correct the "off by one" mapping problem between VSI and camera index
        private static uint ToCameraIndex(uint videoSourceIndex)
        {
            // Topics count cameras from 1 while the index counts from 0, so index 0 becomes
            // Camera1; uint.MaxValue would wrap to 0 unless checked arithmetic is enabled.
            return videoSourceIndex + 1;
        }
    }
}
