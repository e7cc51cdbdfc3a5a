/*
 * Door station panel view model: a settable call state and an end-call action.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationPanelViewModel : IViewModelBase
    {
        CallState CallState { get; set; }

        void EndCall();
    }
}
