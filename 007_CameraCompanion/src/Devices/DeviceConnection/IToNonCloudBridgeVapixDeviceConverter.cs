using System.Net;
using Telvonex.Vapix;

namespace CameraCompanion.Devices.DeviceConnection
{
    /// <summary>
    /// Turns a connection known only by address and credentials into a Vapix device, without
    /// looking up a cloud bridge.
    /// </summary>
    public interface IToNonCloudBridgeVapixDeviceConverter
    {
        VapixDevice ToVapixDevice(ConnectionInfo connectionInfo, NetworkCredential credentials);
    }
}
