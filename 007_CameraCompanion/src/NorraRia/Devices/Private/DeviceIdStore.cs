/*
 * Keeps a two-way lookup between device serial numbers and device ids in one dictionary keyed by
 * serial number, and does the reverse lookup by scanning values. Every operation takes the same
 * lock, so the reverse scan sees a stable set of entries even though the dictionary is itself
 * concurrent.
 */
using System.Collections.Concurrent;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common;

namespace CameraCompanion.NorraRia.Devices.Private
{
    [SingleInstance]
    internal class DeviceIdStore : IDeviceIdStore
    {
        private readonly object locker = new object();
        /// <summary>
        /// Each serial number maps to one id, but nothing stops several serial numbers from sharing
        /// the same id.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> deviceIdBySerialNumber = new ConcurrentDictionary<string, string>();

        /// <inheritdoc />
        public void Add(SerialNumber serialNumber, string deviceId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            lock (locker)
            {
                // Adding a serial number that is already stored replaces its id instead of
                // failing.
                deviceIdBySerialNumber.AddOrUpdate(serialNumber, deviceId);
            }
        }

        /// <inheritdoc />
        public void Remove(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            lock (locker)
            {
                deviceIdBySerialNumber.TryRemove(serialNumber, out _);
            }
        }

        /// <inheritdoc />
        public bool TryGet(SerialNumber serialNumber, out string deviceId)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            lock (locker)
            {
                return deviceIdBySerialNumber.TryGetValue(serialNumber, out deviceId);
            }
        }

        /// <inheritdoc />
        public bool TryGetById(string deviceId, out SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(deviceId);

            lock (locker)
            {
                // A linear scan over all values; when several serial numbers share this id, First
                // returns whichever one the dictionary enumerates first.
                if(deviceIdBySerialNumber.Any(kvp => kvp.Value == deviceId))
                {
                    serialNumber = deviceIdBySerialNumber.First(kvp => kvp.Value == deviceId).Key;
                    return true;
                }

                // The out parameter must be assigned before the method returns false.
                serialNumber = null;
            }

            return false;
        }
    }
}
