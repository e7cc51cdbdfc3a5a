/*
 * Slot with no camera, listing the cameras that could be added to it.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface IEmptySDCardSlotViewModel : IViewModelBase, ISDCardSlot
    {
        IEnumerable<ISwitchableCameraViewModel> AddableCameras { get; }
    }
}
