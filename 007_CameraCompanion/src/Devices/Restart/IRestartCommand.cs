using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Restart
{
    internal interface IRestartCommand : IAsyncCommand
    {
    }
}
