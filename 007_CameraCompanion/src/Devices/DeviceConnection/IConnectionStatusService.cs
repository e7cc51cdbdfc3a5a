/*
 * Gives the current ConnectionStatus of a device by serial number and streams notifications when
 * it changes.
 */
using System;
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    internal interface IConnectionStatusService
    {
        IObservable<ConnectionStatusChangedNotification> ConnectionStatusChanged { get; }

        ConnectionStatus GetStatus(SerialNumber serialNumber);
    }
}
