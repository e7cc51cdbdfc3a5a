/*
 * Keeps a locked list of serial numbers for devices that are currently being configured. The same
 * serial number may be held several times, once per Add, and each Remove takes out one occurrence.
 * Get returns a distinct copy, so callers can enumerate it without holding the lock.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using global::Common;

    [SingleInstance]
    internal class DevicesInConfigurationService : IDevicesInConfigurationService
    {
        private readonly object syncRoot = new object();

        private readonly List<SerialNumber> serialNumbers = new List<SerialNumber>();

        public void Add(SerialNumber serialNumber)
        {
            Log.Debug($"Adding {serialNumber} to devices in configuration.");

            lock (syncRoot)
            {
                serialNumbers.Add(serialNumber);
            }
        }

        public void Remove(SerialNumber serialNumber)
        {
            Log.Debug($"Removing {serialNumber} from devices in configuration.");

            lock (syncRoot)
            {
                serialNumbers.Remove(serialNumber);
            }
        }

        public IEnumerable<SerialNumber> Get()
        {
            lock (syncRoot)
            {
                // An empty list yields a shared empty sequence. The two lock blocks are separate,
                // so an Add made between them can still appear in the copy.
                if (!serialNumbers.Any())
                {
                    return Enumerable.Empty<SerialNumber>();
                }
            }

            lock (syncRoot)
            {
                return serialNumbers.Distinct().ToList();
            }
        }
    }
}
