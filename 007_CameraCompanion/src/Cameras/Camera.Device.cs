using CameraCompanion.Devices;

namespace CameraCompanion.Cameras
{
    /// <summary>
    /// The rest of Camera: its device, kept apart so that Camera builds without the device types.
    /// </summary>
    public partial class Camera
    {
        /// <summary>
        /// The device this camera is a video source of.
        /// </summary>
        public Device Device => new Device(SerialNumber);
    }
}
