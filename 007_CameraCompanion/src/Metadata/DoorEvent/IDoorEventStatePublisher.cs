using Common;
using CameraCompanion.Devices.IOPorts;

namespace CameraCompanion.Metadata.DoorEvent
{
    /// <summary>
    /// Publishes door state changed events with device serial number as a source. 
    /// </summary>
    public interface IDoorEventStatePublisher
    {
        /// <summary>
        /// port is the relay number on the device; state is its new state.
        /// </summary>
        void Publish(SerialNumber serialNumber, uint port, PortState state);
    }
}
