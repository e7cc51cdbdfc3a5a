/*
 * Snapshot view model contract that exposes the status of the camera's device.
 */
using CameraCompanion.Devices.Status;

namespace CameraCompanion.Cameras.CameraSnapshot
{
    internal interface ICameraSnapshotViewModel
    {
        DeviceStatus DeviceStatus { get; }
    }
}
