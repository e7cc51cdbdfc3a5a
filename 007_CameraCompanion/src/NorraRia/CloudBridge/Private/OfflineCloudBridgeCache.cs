/*
 * Implements the cloud bridge cache for the [Offline] variant as a cache that is always empty:
 * TryGet returns false with a null device.
 */
using System.Collections.Concurrent;
using Common;
using Common.DependencyInjection;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.CloudBridge.Private
{
    [Offline]
    internal class OfflineCloudBridgeCache : ICloudBridgeCache
    {
        public bool TryGet(SerialNumber serialNumber, out CloudBridgeDevice cloudBridgeDevice)
        {
            cloudBridgeDevice = null;
            return false;
        }
    }
}
