/*
 * Pushes virtual input port state changes to subscribers of VirtualInputChanged. Each publish is
 * checked first: the serial must be non-blank and the port number positive.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.IOPorts;
using Common;
using Telvonex.Core.DependencyInjection;
using System.Reactive.Subjects;

namespace CameraCompanion.Metadata.VirtualInputStateNotification.Private
{
    [SingleInstance]
    internal class VirtualInputMediator : IVirtualInputStatePublisher, IVirtualInputStateChangedNotifier, IDisposable
    {
        public IObservable<VirtualInputNotification> VirtualInputChanged => virtualInputChangedSubject;

        public void Publish(SerialNumber serialNumber, uint port, PortState state)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // Port numbers start at 1; port 0 is rejected.
            Parameter.Requires(port > 0);

            virtualInputChangedSubject.OnNext(new VirtualInputNotification(serialNumber, port, state));
        }

        public void Dispose()
        {
            virtualInputChangedSubject.Dispose();
        }

        /// <summary>
        /// Declared below its users, but field initializers run before the constructor, so the
        /// subject exists before any Publish or subscription.
        /// </summary>
        private readonly Subject<VirtualInputNotification> virtualInputChangedSubject = new Subject<VirtualInputNotification>();
    }
}
