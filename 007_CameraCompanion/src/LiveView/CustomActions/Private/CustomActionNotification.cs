/*
 * Holds one virtual input port state change for the device with the given serial number; the
 * second constructor copies serial number, port and state from a VirtualInputNotification.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using Telvonex.Core.Contracts;

    using CameraCompanion.Devices.IOPorts;
    using CameraCompanion.Metadata.VirtualInputStateNotification;

    using global::Common;

    internal class CustomActionNotification
    {
        internal CustomActionNotification(SerialNumber serialNumber, uint virtualPort, PortState portState)
        {
            // Rejects a blank serial number; the port number and state are stored without checks.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            this.SerialNumber = serialNumber;
            this.VirtualPort = virtualPort;
            this.PortState = portState;
        }

        internal CustomActionNotification(VirtualInputNotification virtualInputNotification)
            : this(virtualInputNotification.SerialNumber, virtualInputNotification.VirtualPort, virtualInputNotification.PortState)
        {
        }

        public SerialNumber SerialNumber { get; }
        public uint VirtualPort { get; }
        public PortState PortState { get; }
    }
}
