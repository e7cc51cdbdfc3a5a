using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Cache.RefreshCommand
{
    internal interface IRefreshDevicesCommand : IAsyncCommand
    {
    }
}
