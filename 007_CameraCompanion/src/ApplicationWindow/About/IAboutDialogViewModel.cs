using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.About
{
    /// <summary>
    /// The about dialog.
    /// </summary>
    internal interface IAboutDialogViewModel : IWindowViewModelBase
    {
    }
}
