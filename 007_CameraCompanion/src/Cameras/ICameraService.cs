using System.Collections.Immutable;
using CameraCompanion.Devices;
using Common;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// The cameras (video sources) of the camera and door station devices in the session.
    /// </summary>
    public interface ICameraService
    {
        IImmutableList<Camera> Cameras { get; }

        /// <summary>
        /// One device per serial number that has cameras.
        /// </summary>
        IImmutableList<Device> UniqueCameraDevices { get; }

        Camera TryGetCamera(CameraId cameraId);

        bool TryGetCamera(CameraId cameraId, out Camera camera);

        Device TryGetDevice(SerialNumber serialNumber);

        bool TryGetDevice(SerialNumber serialNumber, out Device device);

        bool TryGetDevice(CameraId cameraId, out Device device);

        IImmutableList<Camera> GetCamerasForDevice(SerialNumber serialNumber);

        IImmutableList<Camera> GetCamerasForDevice(Device device);

        IImmutableList<Camera> GetCamerasForDevice(CameraId cameraId);

        /// <summary>
        /// True when the device has more than one camera.
        /// </summary>
        bool IsMultiportDevice(SerialNumber serialNumber);
    }
}
