using System;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareUpgradeEventNotifier : IDisposable
    {
        IObservable<IFirmwareUpgradeEventNotification> FirmwareUpgradeEvent { get; }
    }
}
