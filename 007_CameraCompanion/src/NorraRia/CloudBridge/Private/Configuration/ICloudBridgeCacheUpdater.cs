/*
 * The writing side of the cloud bridge device cache: add a device, remove one by serial number, or
 * empty it.
 */
using CameraCompanion.NorraRia.CloudBridge;
using Common;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Configuration
{
    /// <summary>
    /// Implemented by CloudBridgeCache.
    /// </summary>
    internal interface ICloudBridgeCacheUpdater
    {
        void Add(CloudBridgeDevice device);

        void Remove(SerialNumber serialNumber);

        void Clear();
    }
}
