/*
 * Slot occupied by a camera, shown by name and id, with an observable list of cameras it can
 * switch with.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ISDCardCameraViewModel : IViewModelBase, ISDCardSlot
    {
        string CameraName { get; }
        ObservableCollection<ISwitchableCameraViewModel> SwitchableCameras { get; }

        CameraId CameraId { get; }
    }
}
