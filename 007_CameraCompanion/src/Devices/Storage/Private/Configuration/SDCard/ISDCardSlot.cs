/*
 * Slot contract shared by empty and camera slots: a disk id and camera association.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ISDCardSlot
    {
        string DiskId { get; }

        void AssociateCamera(CameraId cameraId);
    }
}
