using System;
using System.Reactive.Subjects;
using NorraRia.Event.VideoSource;
using CameraCompanion.NorraRia.Events.Notifications;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IVideoSourceEventNotifier
    {
        IObservable<VideoSourceEventNotification> VideoSourceEvent { get; }
    }
}
