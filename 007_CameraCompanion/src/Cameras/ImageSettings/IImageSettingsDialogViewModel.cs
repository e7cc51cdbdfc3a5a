using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.ImageSettings
{
    internal interface IImageSettingsDialogViewModel : IDialogViewModelBase
    {
    }
}
