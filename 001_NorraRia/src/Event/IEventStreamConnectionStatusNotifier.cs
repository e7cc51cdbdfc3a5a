/*
 * Observable stream of event stream connection status notifications.
 */
using System;

namespace NorraRia.Event
{
    public interface IEventStreamConnectionStatusNotifier
    {
        IObservable<EventStreamConnectionStatusNotification> EventStreamConnectionStatus { get; }
    }
}
