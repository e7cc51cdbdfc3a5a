/*
 * Builds a VapixDevice from connection info and credentials.
 */
using System.Net;
using CameraCompanion.Common.Constants;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
    /// <summary>
    /// Stateless, so one instance can serve every conversion.
    /// </summary>
    internal class ToNonCloudBridgeVapixDeviceConverter : IToNonCloudBridgeVapixDeviceConverter
    {
        public VapixDevice ToVapixDevice(ConnectionInfo connectionInfo, NetworkCredential credentials)
        {
            Parameter.RequiresNotNull(connectionInfo);

            // Only ProtocolScheme.Https maps to SecurityMode.Https; every other scheme, including
            // any added later, falls back to Http.
            var securityMode = connectionInfo.ProtocolScheme == ProtocolScheme.Https ? SecurityMode.Https : SecurityMode.Http;
            // Port is cast to int for the constructor, and credentials go in unchecked.
            return new VapixDevice(connectionInfo.Address, (int)connectionInfo.Port, credentials, securityMode);
        }
    }
}
