/*
 * Exposes event stream error notifications to subscribers through an observable named
 * StatusChanged.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IEventStreamErrorReporter
    {
        IObservable<EventStreamErrorNotification> StatusChanged { get; }
    }
}
