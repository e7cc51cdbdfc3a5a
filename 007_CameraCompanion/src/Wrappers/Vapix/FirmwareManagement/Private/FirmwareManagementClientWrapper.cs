/*
 * Forwards firmware management actions for a Device to the VAPIX firmware management client:
 * purging the previous firmware, reading the firmware status and committing the current firmware.
 * Each method checks the device, converts it to a VAPIX device and makes one client call. The
 * operation is renamed on the way, to the client's purge, status and commit calls.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.FirmwareManagement;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Wrappers.Vapix.FirmwareManagement.Private
{
    internal class FirmwareManagementClientWrapper : IFirmwareManagementClientWrapper
    {
        private readonly IFirmwareManagementClient firmwareManagementClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public FirmwareManagementClientWrapper(
            IFirmwareManagementClient firmwareManagementClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.firmwareManagementClient = firmwareManagementClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Maps to the client's PurgeAsync. Nothing is returned, so success shows only as the task
        /// completing.
        /// </summary>
        public async Task PurgePreviousFirmwareAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await firmwareManagementClient.PurgeAsync(vapixDevice, ct);
        }

        public async Task<FirmwareManagementStatus> GetFirmwareStatusAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return await firmwareManagementClient.StatusAsync(vapixDevice, ct);
        }

        /// <summary>
        /// Maps to the client's CommitAsync and, like the purge, returns no result.
        /// </summary>
        public async Task CommitCurrentFirmwareAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await firmwareManagementClient.CommitAsync(vapixDevice, ct);
        }
    }
}
