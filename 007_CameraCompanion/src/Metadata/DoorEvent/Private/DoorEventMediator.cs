/*
 * Acts as the shared hub for door relay state: processors call Publish, and subscribers of
 * DoorEventChanged receive each DoorEventNotification synchronously on the caller's thread.
 * Because it is a single instance, both interfaces it implements resolve to this one subject.
 */
using Telvonex.Core.Contracts;
using Common;
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace CameraCompanion.Metadata.DoorEvent.Private
{
    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class DoorEventMediator : IDoorEventStatePublisher, IDoorEventStateChangedNotifier, IDisposable
    {
        private readonly Subject<DoorEventNotification> doorEventChangedSubject =
            new Subject<DoorEventNotification>();

        public IObservable<DoorEventNotification> DoorEventChanged => doorEventChangedSubject;

        public void Publish(SerialNumber serialNumber, uint port, Devices.IOPorts.PortState state)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();
            // Publishing after Dispose throws, because the subject is disposed by then.
            doorEventChangedSubject.OnNext(new DoorEventNotification(serialNumber, port, state));
        }

        public void Dispose()
        {
            doorEventChangedSubject.Dispose();
        }
    }
}
