using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.WhatsNew
{
    /// <summary>
    /// The dialog that shows the new features.
    /// </summary>
    internal interface IWhatsNewDialogViewModel : IWindowViewModelBase
    {
    }
}
