/*
 * Finds a device's door I/O port among the ports cached for its serial number.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using global::Common;
    using CameraCompanion.Devices.IOPorts;
    using CameraCompanion.LiveView.DoorStation;

    #endregion

    internal class DoorStationPortFinder : IDoorStationPortFinder
    {
        private const string DoorText = "door";

        private readonly IOPortCache ioPortCache;

        public DoorStationPortFinder(IOPortCache ioPortCache)
        {
            this.ioPortCache = ioPortCache;
        }

        public async Task<IOPort> TryGetDoorStationPortAsync(SerialNumber serialNumber)
        {
            var allPorts = await this.ioPortCache.GetIOPortsAsync(serialNumber);
            // The first port whose usage equals "door", ignoring case, is chosen. If none matches,
            // the default is returned, which DoorControlService treats as a missing door port.
            return allPorts.FirstOrDefault(p => p.Usage.EqualsIgnoreCase(DoorText));
        }
    }
}
