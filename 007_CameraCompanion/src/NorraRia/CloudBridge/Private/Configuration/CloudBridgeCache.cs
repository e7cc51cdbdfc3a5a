/*
 * Holds one Cloud Bridge device record per serial number in a concurrent dictionary, so TryGet,
 * Add, Remove and Clear can be called from different threads without extra locking. Readers use
 * TryGet, and writers keep it in step with the devices registered in Cloud Bridge.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Configuration
{
    using System.Collections.Concurrent;
    using NorraRia.CloudBridge;
    using global::Common;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;

    [SingleInstance]
    internal class CloudBridgeCache : ICloudBridgeCache, ICloudBridgeCacheUpdater
    {
        /// <summary>
        /// Keyed by serial number as a string; SerialNumber arguments are passed in directly and
        /// converted to string.
        /// </summary>
        private readonly ConcurrentDictionary<string, CloudBridgeDevice> configurationBySerialNumber;

        public CloudBridgeCache()
        {
            this.configurationBySerialNumber = new();
        }

        public bool TryGet(SerialNumber serialNumber, out CloudBridgeDevice cloudBridgeDevice)
        {
            return this.configurationBySerialNumber.TryGetValue(serialNumber, out cloudBridgeDevice);
        }

        /// <inheritdoc/>
        public void Add(CloudBridgeDevice device)
        {
            Parameter.RequiresNotNull(device);
            Log.Debug($"Adding {device} to the Cloud Bridge cache.");
            // The key comes from the device's own serial number, so a later Add for the same
            // device targets the same entry.
            this.configurationBySerialNumber.AddOrUpdate(device.SerialNumber, device);
        }

        public void Remove(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Log.Debug($"Removing device with serial number: {serialNumber} from the Cloud Bridge cache.");
            // TryRemove makes removing a serial number that is not cached a silent no-op.
            this.configurationBySerialNumber.TryRemove(serialNumber, out _);
        }

        public void Clear()
        {
            Log.Info("Clearing the Cloud Bridge cache.");
            this.configurationBySerialNumber.Clear();
        }
    }
}
