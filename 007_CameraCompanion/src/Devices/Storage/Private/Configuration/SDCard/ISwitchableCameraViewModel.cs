/*
 * Names a camera in a switch list and carries the command that switches to it.
 */
using Telvonex.UI.Mvvm;
using System.Windows.Input;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ISwitchableCameraViewModel : IViewModelBase
    {
        string Name { get; }

        ICommand SwitchToCameraCommand { get; }
    }
}
