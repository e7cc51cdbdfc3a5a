/*
 * Declares reporting a device's ready flag by serial number and observing system ready change
 * notifications.
 */
using Common;
using System;

namespace CameraCompanion.Metadata.SystemReady
{
    internal interface ISystemReadyMediator
    {
        IObservable<SystemReadyChangedNotification> SystemReadyChangedNotification { get; }

        void NotifySystemReadyChanged(SerialNumber serialNumber, bool isReady);
    }
}
