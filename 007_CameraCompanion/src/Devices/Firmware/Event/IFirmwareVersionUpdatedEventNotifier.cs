using System;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareVersionUpdatedEventNotifier : IDisposable
    {
        IObservable<IFirmwareVersionUpdatedEventNotification> FirmwareVersionUpdatedEvent { get; }
    }
}
