/*
 * Describes one firmware install state change: the device id, the state it entered, and when that
 * change happened.
 */
namespace CameraCompanion.Devices.Firmware.Event.Private
{
    using System;
    using global::NorraRia.Firmware;
    using Telvonex.Core.Contracts;

    internal interface IFirmwareUpgradeEventNotification
    {
        string DeviceId { get; }

        FirmwareInstallState State { get; }

        DateTime StateChangeTime { get; }
    }
}
