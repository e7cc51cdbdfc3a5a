using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.LiveView.MechanicalPtz
{
    /// <summary>
    /// The camera a PTZ command is for: its id, its device and its video source.
    /// </summary>
    internal class PtzDevice
    {
        public PtzDevice(CameraId id, SerialNumber serialNumber, uint videoSourceIndex)
        {
            this.Id = id;
            this.SerialNumber = serialNumber;
            this.VideoSourceIndex = videoSourceIndex;
        }

        public CameraId Id { get; }

        public SerialNumber SerialNumber { get; }

        public uint VideoSourceIndex { get; }
    }
}
