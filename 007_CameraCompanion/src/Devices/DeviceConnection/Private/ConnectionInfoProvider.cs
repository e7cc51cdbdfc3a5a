/*
 * Chooses the endpoint used to reach a device by serial number. A device found in the cloud bridge
 * cache is reached over plain Http on the loopback address at the bridge's port. Any other device
 * is looked up in the IP address cache.
 */
using Telvonex.Core.DependencyInjection;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Common.Constants;
using Common;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
    internal class ConnectionInfoProvider : IConnectionInfoProvider
    {
        protected const string CloudBridgeAddress = "127.0.0.1";
        
        private readonly IIpAddressCache ipAddressCache;
        private readonly ICloudBridgeCache cloudBridgeCache;

        public ConnectionInfoProvider(
            IIpAddressCache ipAddressCache, 
            ICloudBridgeCache cloudBridgeCache)
        {
            this.ipAddressCache = ipAddressCache;
            this.cloudBridgeCache = cloudBridgeCache;
        }

        public ConnectionInfo Create(SerialNumber serialNumber)
        {
            // The bridge is checked first, so its entry wins even when the IP address cache also
            // knows the device.
            if (cloudBridgeCache.TryGet(serialNumber, out var cloudBridgeDevice))
            {
                return new ConnectionInfo(cloudBridgeDevice.Port, ProtocolScheme.Http, CloudBridgeAddress);
            }
            
            return ipAddressCache.Get(serialNumber).ToConnectionInfo();
        }
    }
}
