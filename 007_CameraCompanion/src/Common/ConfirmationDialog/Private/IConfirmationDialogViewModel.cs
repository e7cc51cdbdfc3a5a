/*
 * A dialog view model that reports whether the user confirmed.
 */
using Telvonex.UI.Mvvm;
using System.ComponentModel;

namespace CameraCompanion.Common.ConfirmationDialog.Private
{
    internal interface IConfirmationDialogViewModel: IDialogViewModelBase, IViewModelBase, INotifyPropertyChanged
    {
        bool IsConfirmed { get; }
    }
}
