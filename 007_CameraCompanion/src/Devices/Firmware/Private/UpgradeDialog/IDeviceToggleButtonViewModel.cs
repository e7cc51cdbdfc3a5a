/*
 * Describes one selectable device in the firmware upgrade dialog. It exposes the serial number,
 * name, model name, upgrade device info and snapshot view models. Its settable state and tooltip
 * sit beside a DeviceStateChanged event that carries DeviceStateChangedEventArgs.
 */
using System;
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.CameraSnapshot;
using Common;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IDeviceToggleButtonViewModel : ISelectable
    {
        event EventHandler<DeviceStateChangedEventArgs> DeviceStateChanged;

        SerialNumber SerialNumber { get; }

        FirmwareUpgradeDevice DeviceModelInfo { get; }

        DeviceState DeviceState { get; set; }

        string Name { get; }

        string ModelName { get; }

        string ToolTip { get; set; }

        IReadOnlyList<ICameraSnapshotViewModel> SnapshotViewModels { get; }
    }
}
