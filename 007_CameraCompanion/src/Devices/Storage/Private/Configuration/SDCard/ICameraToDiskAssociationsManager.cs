/*
 * Maps cameras to SD card disk ids. A camera looks up a single disk id, while a disk id returns a
 * collection of cameras. Callers can switch or clear associations, and subscribers learn of
 * changes through AssociationsChanged.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal interface ICameraToDiskAssociationsManager
    {
        event EventHandler<EventArgs> AssociationsChanged;

        void Associate(CameraId cameraId, string diskId);
        void Disassociate(CameraId cameraId);
        void Switch(CameraId cameraId1, CameraId cameraId2);
        IReadOnlyCollection<CameraId> GetAssociatedCameraIds(string diskId);
        string GetAssociatedDisk(CameraId cameraId);
        IReadOnlyCollection<CameraId> GetCamerasAssociatedWithOtherDisk(CameraId cameraId);
        bool IsCameraAssociated(CameraId id);
        void Clear();
    }
}
