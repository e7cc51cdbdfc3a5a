/*
 * Thread-safe map from a device serial number to the filter thread streaming its metadata, with a
 * reverse lookup from thread to serial.
 */
using System.Collections.Concurrent;
using System.Linq;
using Telvonex.MediaStreaming;
using Common;

namespace CameraCompanion.Metadata.Private
{
    internal class FilterThreadRepository : IFilterThreadRepository
    {
        private readonly ConcurrentDictionary<string, IFilterThread> deviceMetadataStreams = new ConcurrentDictionary<string, IFilterThread>();

        public IFilterThread GetFilterThread(SerialNumber serialNumber)
        {
            // On a miss TryGetValue leaves the out value at its default, so an unknown serial
            // returns null.
            deviceMetadataStreams.TryGetValue(serialNumber, out var filterThread);
            return filterThread;
        }

        public void StoreFilterThread(SerialNumber serialNumber, IFilterThread filterThread)
        {
            deviceMetadataStreams.AddOrUpdate(serialNumber, filterThread);
        }

        public void RemoveFilterThread(SerialNumber serialNumber)
        {
            deviceMetadataStreams.TryRemove(serialNumber, out _);
        }

        public string TryGetDeviceSerial(IFilterThread filterThread)
        {
            // Linear scan by reference; returns null when no entry holds this thread, and the
            // first match found if several do.
            return deviceMetadataStreams.FirstOrDefault(kvp => kvp.Value == filterThread).Key;
        }
    }
}
