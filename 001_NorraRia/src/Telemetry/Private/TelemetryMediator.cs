/*
 * Single shared hub that forwards each telemetry notification given to Notify to subscribers of
 * TelemetryEvent. A null notification is rejected. After Dispose the subject is null, so later
 * Notify calls do nothing.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using System.Reactive.Subjects;

namespace NorraRia.Telemetry.Private
{
    [SingleInstance]
    internal class TelemetryMediator : ITelemetryPublisher, ITelemetryNotifier, IDisposable
    {
        private Subject<TelemetryNotification> subject = new Subject<TelemetryNotification>();
        public IObservable<TelemetryNotification> TelemetryEvent => subject;

        public void Notify(TelemetryNotification notification)
        {
            Parameter.RequiresNotNull(notification);

            this.subject?.OnNext(notification);
        }

        public void Dispose()
        {
            this.subject?.Dispose();
            this.subject = null;
        }
    }
}
