/*
 * An immutable record of one door input event, naming the device, the I/O port number and the
 * port's state; the serial number is rejected on construction if it is null or blank.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.IOPorts;
using Common;

namespace CameraCompanion.Metadata.DoorEvent
{
    public class DoorEventNotification
    {
        public SerialNumber SerialNumber { get; }
        public uint Port { get; }
        public PortState State { get; }

        public DoorEventNotification(SerialNumber serialNumber, uint port, PortState state)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            SerialNumber = serialNumber;
            Port = port;
            State = state;
        }
    }
}
