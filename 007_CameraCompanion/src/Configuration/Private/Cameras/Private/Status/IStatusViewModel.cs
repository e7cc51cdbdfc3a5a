/*
 * Disposable view model exposing a device's DeviceStatus and a command that opens the storage
 * dialog.
 */
using System;
using System.Windows.Input;
using CameraCompanion.Devices.Status;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Status
{
    internal interface IStatusViewModel : IDisposable
    {
        ICommand OpenStorageDialogCommand { get; }

        DeviceStatus DeviceStatus { get; }
    }
}
