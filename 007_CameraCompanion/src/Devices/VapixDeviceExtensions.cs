/*
 * Copies a VapixDevice with new credentials, keeping its address, port, security mode and network
 * interface.
 */
using System.Net;
using Telvonex.Vapix;

namespace CameraCompanion.Devices
{
    public static class VapixDeviceExtensions
    {
        public static VapixDevice With(this VapixDevice source, NetworkCredential credentials)
        {
            return new VapixDevice(source.Address, source.Port, credentials, source.SecurityMode, source.NetworkInterfaceId);
        }
    }
}
