/*
 * View model for an SD card slot that holds no camera. It carries the disk id and the cameras that
 * could be put into the slot. Inserting a camera moves that camera's association onto this disk
 * through the shared associations manager.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class EmptySDCardSlotViewModel : ViewModelBase, IEmptySDCardSlotViewModel
    {
        private readonly ICameraToDiskAssociationsManager cameraToDiskAssociationsManager;

        public EmptySDCardSlotViewModel(
             IEnumerable<ISwitchableCameraViewModel> addableCameras,
             string diskId,
             ICameraToDiskAssociationsManager cameraToDiskAssociationsManager)
        {
            Parameter.RequiresNotNull(addableCameras);
            Parameter.RequiresNotNullOrWhiteSpace(diskId);

            AddableCameras = addableCameras;
            DiskId = diskId;
            this.cameraToDiskAssociationsManager = cameraToDiskAssociationsManager;
        }

        public bool IsInsertionAllowed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DiskId { get; }

        public IEnumerable<ISwitchableCameraViewModel> AddableCameras { get; }

        public void AssociateCamera(CameraId newCameraId)
        {
            // The camera's existing association is dropped before it is associated with DiskId, so
            // these two calls must stay in this order.
            cameraToDiskAssociationsManager.Disassociate(newCameraId);
            cameraToDiskAssociationsManager.Associate(newCameraId, DiskId);
        }
    }
}
