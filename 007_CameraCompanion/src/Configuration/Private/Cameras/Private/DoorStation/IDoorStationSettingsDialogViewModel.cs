using Telvonex.UI.Mvvm;
namespace CameraCompanion.Configuration.Private.Cameras.Private.DoorStation
{
    /// <summary>
    /// Implemented by DoorStationSettingsDialogViewModel.
    /// </summary>
    internal interface IDoorStationSettingsDialogViewModel : IWindowViewModelBase
    {
    }
}
