using System;
using global::NorraRia.Firmware;

namespace CameraCompanion.Devices.Firmware.Event
{
    internal interface IFirmwareUpgradeEventNotification
    {
        string DeviceId { get; }

        FirmwareInstallState State { get; }

        DateTime StateChangeTime { get; }
    }
}
