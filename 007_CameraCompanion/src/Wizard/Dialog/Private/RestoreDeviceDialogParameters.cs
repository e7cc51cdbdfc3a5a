/*
 * Carries the device item list for the restore-device dialog; its context is always
 * DeviceRestoreNeeded, computed by the property instead of stored.
 */
using System.Collections.Immutable;
using CameraCompanion.Cameras.AddCameras.Items;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private
{
    internal class RestoreDeviceDialogParameters : IDialogParameters
    {
        public RestoreDeviceDialogParameters(IImmutableList<IItemViewModel> devices)
        {
            Devices = devices;
        }

        public DialogContext DialogContext => DialogContext.DeviceRestoreNeeded;

        public IImmutableList<IItemViewModel> Devices { get; }
    }
}
