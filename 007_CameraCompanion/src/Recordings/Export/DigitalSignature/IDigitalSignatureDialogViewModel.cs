/*
 * Holds the dialog state for signing an export: a password, its confirmation, and whether password
 * signing is selected.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Recordings.Export.DigitalSignature
{
    internal interface IDigitalSignatureDialogViewModel : IDialogViewModelBase
    {
        string Password { get; set; }
        string ConfirmPassword { get; set; }
        bool IsSignWithPasswordSelected { get; set; }
    }
}
