/*
 * Lists the network video recorder devices known to the device service and looks one up by serial
 * number. Every read of Devices builds a new list by asking the device service for PritaRo
 * products and having the factory create a device for each serial number, so the lookup creates
 * objects too.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.ProductInfo;
using Common;
using Common.Extensions;

namespace CameraCompanion.Devices.Nvr.Private
{
    internal class NvrService : INvrService
    {
        private readonly IDeviceService deviceService;
        private readonly IDeviceFactory deviceFactory;

        public NvrService(IDeviceService deviceService, IDeviceFactory deviceFactory)
        {
            this.deviceService = deviceService;
            this.deviceFactory = deviceFactory;
        }

        /// <summary>
        /// The list is rebuilt from the device service on every read, so callers get a snapshot and
        /// two reads do not return the same device objects.
        /// </summary>
        public IReadOnlyCollection<Device> Devices => EnumerateNvrDevices().ToReadOnlyList<Device>();

        public bool TryGetDevice(SerialNumber serialNumber, out Device device)
        {
            // Enumerating Devices makes the factory create every listed device before the match is
            // found. When no serial number matches, device is null and the method returns false.
            device = Devices.FirstOrDefault(d => d.SerialNumber == serialNumber);

            return device != null;
        }



        private IEnumerable<Device> EnumerateNvrDevices()
        {
            // Only PritaRo products are listed; each is created fresh from its serial number
            // through the factory.
            return deviceService.GetDevices(new[] { ProductType.PritaRo })
                .Select(d => deviceFactory.Create(d.SerialNumber));

        }
    }
}
