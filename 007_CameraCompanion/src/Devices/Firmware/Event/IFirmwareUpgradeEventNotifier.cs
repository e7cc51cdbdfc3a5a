/*
 * Streams firmware upgrade events as an observable and is IDisposable, so its owner must dispose
 * it.
 */
using System;
using CameraCompanion.Devices.Firmware.Event.Private;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareUpgradeEventNotifier : IDisposable
    {
        IObservable<IFirmwareUpgradeEventNotification> FirmwareUpgradeEvent { get; }
    }
}
