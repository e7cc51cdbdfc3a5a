/*
 * Lists triggered devices by serial number as an immutable snapshot and streams notifications
 * whenever that list changes.
 */
using System;
using System.Collections.Immutable;
using CameraCompanion.Devices.Firmware.Private.FirmwareTriggeredState;
using Common;

namespace CameraCompanion.Devices.Firmware
{
    internal interface IFirmwareTriggeredStateService
    {
        IObservable<TriggeredDevicesChangedNotification> DevicesChanged { get; }

        IImmutableList<SerialNumber> GetTriggeredDevices();
    }
}
