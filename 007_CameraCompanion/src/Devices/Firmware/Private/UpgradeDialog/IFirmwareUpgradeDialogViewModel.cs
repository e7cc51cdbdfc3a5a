/*
 * Dialog view model whose upgrade content view model can be read and replaced through a settable
 * property.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IFirmwareUpgradeDialogViewModel : IDialogViewModelBase
    {
        IUpgradeContentViewModel UpgradeContentViewModel { get; set; }
    }
}
