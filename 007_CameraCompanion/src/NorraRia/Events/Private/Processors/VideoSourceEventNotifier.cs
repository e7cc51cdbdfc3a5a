/*
 * Maps video source events into VideoSourceEventNotification values on VideoSourceEvent. Process
 * ignores other event types and translates the action strings created, updated and deleted into
 * VideoSourceEventAction values. For each recognised action it emits one notification carrying the
 * source's name, id and device id.
 */
using System;
using System.Reactive.Subjects;
using NorraRia.Event.VideoSource;
using CameraCompanion.NorraRia.Events.Notifications;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class VideoSourceEventNotifier : IVideoSourceEventNotifier, IConnectEventProcessor, IDisposable
    {
        private readonly Subject<VideoSourceEventNotification> subject;

        public VideoSourceEventNotifier()
        {
            subject = new Subject<VideoSourceEventNotification>();
        }

        public IObservable<VideoSourceEventNotification> VideoSourceEvent => subject;

        public void Dispose()
        {
            subject.Dispose();
        }

        public void Process(global::NorraRia.Event.EventDto eventDto)
        {
            if (!(eventDto is VideoSourceEventDto videoSourceEventDto))
            {
                return;
            }

            VideoSourceEventAction videoSourceEventAction;
            // Matching is exact and case-sensitive; any other action, including null, falls to the
            // default branch, which logs a warning and returns before a notification is built.
            switch (videoSourceEventDto.Action)
            {
                case "created":
                    videoSourceEventAction = VideoSourceEventAction.Created;
                    break;
                case "updated":
                    videoSourceEventAction = VideoSourceEventAction.Updated;
                    break;
                case "deleted":
                    videoSourceEventAction = VideoSourceEventAction.Deleted;
                    break;
                default:
                    Log.Warn($"Unhandled event type or missing data in event {"videoSourceEventDto"}");
                    return;
            }

            // Name and id come from the event data, and the device id from the data's device
            // source.
            var notification = new VideoSourceEventNotification(videoSourceEventAction,
                videoSourceEventDto.Data.Name,
                videoSourceEventDto.Data.Id,
                videoSourceEventDto.Data.DeviceSource.DeviceId);

            subject.OnNext(notification);
        }
    }
}
