/*
 * Declares publishing a virtual input port's state for a device serial number.
 */
using Common;
using CameraCompanion.Devices.IOPorts;

namespace CameraCompanion.Metadata.VirtualInputStateNotification
{
    internal interface IVirtualInputStatePublisher
    {
        void Publish(SerialNumber serialNumber, uint port, PortState state);
    }
}
