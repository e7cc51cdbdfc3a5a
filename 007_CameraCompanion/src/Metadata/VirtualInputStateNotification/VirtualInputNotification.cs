using CameraCompanion.Devices.IOPorts;
using Common;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Metadata.VirtualInputStateNotification
{
    /// <summary>
    /// Represents a virtual input port state change event for notification purposes.
    /// </summary>
    public class VirtualInputNotification
    {
        /// <param name="serialNumber">The serial number of the camera.</param>
        /// <param name="virtualPort">The virtual input port involved.</param>
        /// <param name="state">The new state of the port.</param>
        public VirtualInputNotification(SerialNumber serialNumber, uint virtualPort, PortState state)
        {
            RequiresNotNullOrWhiteSpace((string)serialNumber);
            // Port 0 is rejected; this matches TryParsePort's out value of 0 when parsing fails.
            Requires(virtualPort != 0);
            SerialNumber = serialNumber;
            VirtualPort = virtualPort;
            PortState = state;
        }

        /// <summary>
        /// The serial number of the camera.
        /// </summary>
        public SerialNumber SerialNumber { get; }

        /// <summary>
        /// The port involved.
        /// </summary>
        public uint VirtualPort { get; }

        /// <summary>
        /// The new state of the port.
        /// </summary>
        public PortState PortState { get; }
    }
}
