/*
 * Immutable record of a network share device holding its serial number, name, address, IPv6
 * address and admin page address, all set once in the constructor without validation.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage
{
    public class NetworkShareDevice
    {
        public NetworkShareDevice(global::Common.SerialNumber serialNumber, string name, string address, string ipv6Address, string adminPageAddress)
        {
            SerialNumber = serialNumber;
            Name = name;
            Address = address;
            Ipv6Address = ipv6Address;
            AdminPageAddress = adminPageAddress;
        }

        public global::Common.SerialNumber SerialNumber { get; }
        public string Name { get; }
        public string Address { get; }
        public string Ipv6Address { get; }
        public string AdminPageAddress { get; }
    }
}
