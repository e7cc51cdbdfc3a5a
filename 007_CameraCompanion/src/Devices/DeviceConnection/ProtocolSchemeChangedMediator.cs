/*
 * Passes protocol scheme changes from publishers to subscribers through one shared subject. Notify
 * pushes a notification, and each current ProtocolSchemeChanged subscriber receives it. As a
 * single instance, this one object serves both roles.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.Caching;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Constants;
using CameraCompanion.Configuration.Caching;
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    public class ProtocolSchemeChangedNotification
    {
        public ProtocolSchemeChangedNotification(SerialNumber serialNumber, ProtocolScheme protocolScheme)
        {
            // A null or whitespace serial number is rejected when the notification is built,
            // before it can reach subscribers.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            SerialNumber = serialNumber;
            ProtocolScheme = protocolScheme;
        }

        public SerialNumber SerialNumber { get; }

        public ProtocolScheme ProtocolScheme { get; }
    }
    
    [SingleInstance]
    public class ProtocolSchemeChangedMediator : IProtocolSchemePublisher, IProtocolSchemeNotifier
    {
        private readonly Subject<ProtocolSchemeChangedNotification> protocolSchemeNotificationSubject = new Subject<ProtocolSchemeChangedNotification>();

        public IObservable<ProtocolSchemeChangedNotification> ProtocolSchemeChanged => protocolSchemeNotificationSubject;

        public void Notify(ProtocolSchemeChangedNotification notification)
        {
            // OnNext runs each subscriber on the calling thread before Notify returns. A
            // subscriber added later does not receive earlier notifications.
            protocolSchemeNotificationSubject.OnNext(notification);
        }
    }
}
