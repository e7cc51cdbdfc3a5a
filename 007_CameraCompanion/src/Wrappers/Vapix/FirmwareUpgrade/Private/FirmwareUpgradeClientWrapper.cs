/*
 * Starts a firmware upgrade by passing a firmware stream to a device through the VAPIX firmware
 * upgrade client. Both arguments are checked first, and the Device is converted to a VAPIX device.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.FirmwareUpgrade;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.FirmwareUpgrade.Private
{
    internal class FirmwareUpgradeClientWrapper : IFirmwareUpgradeClientWrapper
    {
        private readonly IFirmwareUpgradeClient firmwareUpgradeClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public FirmwareUpgradeClientWrapper(
            IFirmwareUpgradeClient firmwareUpgradeClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.firmwareUpgradeClient = firmwareUpgradeClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// The optional timeout defaults to null and is forwarded unchanged, and the returned flag
        /// is the client's own result.
        /// </summary>
        public async Task<bool> StartFirmwareUpgradeAsync(
            Device device, Stream firmware, CancellationToken ct, TimeSpan? timeout = default)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(firmware, nameof(firmware));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await firmwareUpgradeClient.StartFirmwareUpgradeAsync(vapixDevice, firmware, ct, timeout);
        }
    }
}
