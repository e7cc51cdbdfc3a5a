using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.UI.Progress
{
    /// <summary>
    /// Implemented by ErrorDialogViewModel.
    /// </summary>
    internal interface IErrorDialogViewModel : IExtendedDialogViewModelBase
    {
    }
}
