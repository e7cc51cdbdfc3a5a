/*
 * Creates Device instances by passing a validated serial number to an injected factory delegate.
 */
using System;
using Common;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Private
{
    internal class DeviceFactory : IDeviceFactory
    {
        private readonly Func<SerialNumber, Device> deviceProvider;

        public DeviceFactory(Func<SerialNumber, Device> deviceProvider)
        {
            this.deviceProvider = deviceProvider;
        }

        public Device Create(SerialNumber serialNumber)
        {
            // Rejects a null or blank serial number before the delegate runs.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            return deviceProvider(serialNumber);
        }
    }
}
