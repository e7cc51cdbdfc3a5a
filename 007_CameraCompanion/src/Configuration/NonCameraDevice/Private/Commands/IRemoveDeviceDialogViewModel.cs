/*
 * A window view model type that declares no members of its own.
 */
using Telvonex.UI.Mvvm;
namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    internal interface IRemoveDeviceDialogViewModel : IWindowViewModelBase
    {
    }
}
