/*
 * Read-only lookup of a CloudBridgeDevice by SerialNumber, in the Try pattern with an out value.
 */
using Common;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// Implemented by OfflineCloudBridgeCache.
    /// </summary>
    internal interface ICloudBridgeCache
    {
        bool TryGet(SerialNumber serialNumber, out CloudBridgeDevice cloudBridgeDevice);
    }
}
