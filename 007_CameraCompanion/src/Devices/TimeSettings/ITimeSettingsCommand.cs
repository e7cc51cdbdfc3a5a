using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.TimeSettings
{
    internal interface ITimeSettingsCommand : IAsyncCommand
    {
    }
}
