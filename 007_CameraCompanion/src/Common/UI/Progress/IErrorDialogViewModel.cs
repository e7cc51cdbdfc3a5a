using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.UI.Progress
{
    /// <summary>
    /// Implemented by ErrorDialogViewModel.
    /// </summary>
    public interface IErrorDialogViewModel : IExtendedDialogViewModelBase
    {
    }
}
