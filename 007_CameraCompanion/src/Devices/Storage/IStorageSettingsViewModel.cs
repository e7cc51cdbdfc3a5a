/*
 * Disposable storage settings view model exposing storage text and a command that opens the
 * storage dialog.
 */
using System;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage
{
    internal interface IStorageSettingsViewModel : IViewModelBase, IDisposable
    {
        IOpenStorageDialogCommand OpenStorageDialogCommand { get; }

        string StorageText { get; }
    }
}
