using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.ImageSettings
{
    internal interface IOpenImageSettingsDialogCommand : IAsyncCommand
    {
    }
}
