/*
 * Declares the wizard's dialogs: a firmware read-more dialog, a device restore dialog that lists
 * item view models, and two storage-selection dialogs. Only ShowNoStorageSelectedDialog returns a
 * value, a bool; the other three return void.
 */
namespace CameraCompanion.Wizard.Dialog
{
    using Telvonex.Firmware;
    using FirmwareInfo = Telvonex.Firmware.FirmwareInfo;
    using CameraCompanion.Cameras.AddCameras.Items;
    using CameraCompanion.Devices.ProductInfo;
    using System.Collections.Immutable;

    internal interface IDialogDisplayer
    {
        void ShowReadMoreDialog(FirmwareInfo.HardwareId hardwareId, string firmwareVersion, string highestAvailableFirmwareVersion, string modelName, ProductType productType);
        void ShowRestoreDeviceDialog(IImmutableList<IItemViewModel> restoreDevices);

        bool ShowNoStorageSelectedDialog();
        void ShowStorageSelectionRequiredDialog();
    }
}
