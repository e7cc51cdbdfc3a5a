/*
 * Broadcasts changes to the ignore-calls flag. Publish wraps the flag in a notification and pushes
 * it through an Rx subject, which is exposed as IgnoreCallsEvent. A plain subject replays nothing,
 * so only observers subscribed at publish time receive the value.
 */
namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Reactive.Subjects;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class IgnoreDoorStationCallsNotifier : IIgnoreDoorStationCallsNotifier, IDisposable
    {
        private readonly Subject<IgnoreDoorStationCallsNotification> subject;

        public IgnoreDoorStationCallsNotifier()
        {
            this.subject = new Subject<IgnoreDoorStationCallsNotification>();
        }

        public IObservable<IgnoreDoorStationCallsNotification> IgnoreCallsEvent => this.subject;

        public void Dispose()
        {
            this.subject.Dispose();
        }

        public void Publish(bool ignoreCalls)
        {
            this.subject.OnNext(new IgnoreDoorStationCallsNotification(ignoreCalls));
        }
    }
}
