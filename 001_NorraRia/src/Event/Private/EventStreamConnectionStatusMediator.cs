/*
 * Shares the event stream connection status between the code that publishes it and the code that
 * observes it. Both interfaces are served by one ReplaySubject that keeps the latest notification.
 */
using System;
using System.Reactive.Subjects;

using NorraRia.Event;
using Telvonex.Core.DependencyInjection;

namespace NorraRia.Event.Private
{
    [SingleInstance]
    internal class EventStreamConnectionStatusMediator :
        IEventStreamConnectionStatusPublisher,
        IEventStreamConnectionStatusNotifier,
        IDisposable
    {
        private const int ReplaySubjectBufferSize = 1;

        private readonly ReplaySubject<EventStreamConnectionStatusNotification> connectionSubject;

        public EventStreamConnectionStatusMediator()
        {
            // A buffer of one gives each new subscriber the latest notification at once. Seeding
            // Connected means anyone subscribing before the first Publish sees Connected.
            connectionSubject = new ReplaySubject<EventStreamConnectionStatusNotification>(ReplaySubjectBufferSize);
            // Fully qualified because, inside this class, the bare name would bind to the
            // EventStreamConnectionStatus property.
            connectionSubject.OnNext(new EventStreamConnectionStatusNotification(NorraRia.Event.EventStreamConnectionStatus.Connected));
        }

        public IObservable<EventStreamConnectionStatusNotification> EventStreamConnectionStatus => connectionSubject;

        public void Publish(EventStreamConnectionStatus connectionStatus)
        {
            connectionSubject.OnNext(new EventStreamConnectionStatusNotification(connectionStatus));
        }

        /// <summary>
        /// After disposal, Publish throws ObjectDisposedException from the subject.
        /// </summary>
        public void Dispose()
        {
            connectionSubject?.Dispose();
        }
    }
}
