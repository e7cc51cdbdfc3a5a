/*
 * Exposes changes of the event stream connection as an observable of
 * EventStreamConnectionNotification values.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events.Private
{
    /// <summary>
    /// Implemented by EventPoller.
    /// </summary>
    internal interface IEventPollerConnectionNotifier
    {
        IObservable<EventStreamConnectionNotification> ConnectionChanged { get; }
    }
}
