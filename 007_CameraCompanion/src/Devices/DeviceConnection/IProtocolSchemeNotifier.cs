/*
 * Exposes protocol scheme changes as an observable stream of notifications and offers no way to
 * publish them.
 */
using System;

namespace CameraCompanion.Devices.DeviceConnection
{
    /// <summary>
    /// Implemented by ProtocolSchemeChangedMediator.
    /// </summary>
    public interface IProtocolSchemeNotifier
    {
        IObservable<ProtocolSchemeChangedNotification> ProtocolSchemeChanged { get; }
    }
}
