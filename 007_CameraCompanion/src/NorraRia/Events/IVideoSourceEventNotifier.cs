/*
 * Observable stream of video source event notifications for subscribers to follow.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IVideoSourceEventNotifier
    {
        IObservable<VideoSourceEventNotification> VideoSourceEvent { get; }
    }
}
