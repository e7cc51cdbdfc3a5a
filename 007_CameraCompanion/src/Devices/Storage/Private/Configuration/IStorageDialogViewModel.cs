/*
 * Storage dialog's bound state: retention days as both an int and a string, read-only min and max
 * bounds, a max-storage flag and the selected storage control.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.Private.Configuration
{
    internal interface IStorageDialogViewModel : IExtendedDialogViewModelBase
    {
        int NumberOfDaysToStore { get; set; }
        int MaxNumberOfDaysAllowed { get; }
        int MinNumberOfDaysAllowed { get; }
        string KeepRecordingsMessage { get; }
        string NumberOfDaysToStoreString { get; set; }
        bool IsUsingMaxStorage { get; set; }

        IStorageControlViewModel SelectedStorageControlViewModel { get; }
    }
}
