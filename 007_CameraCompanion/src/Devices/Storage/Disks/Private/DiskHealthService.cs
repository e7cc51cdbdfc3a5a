/*
 * Reads disk health for a device and maps it into DiskHealthStatus values. For recorders, the
 * reported capabilities choose between the disk health list, where the "HDD_DISK" entry is used,
 * and a separate SMART status query that reports no wear. SD card health comes from the same disk
 * health list, filtered by identifier. Both methods turn VAPIX failures into a logged warning and
 * a null result, while other exceptions propagate.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Wrappers.Vapix.Disks;
using CameraCompanion.Wrappers.Vapix.Nvr.DiskSmartStatus;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VapixDiskSmartStatus = Telvonex.Vapix.Nvr.Disk.DiskSmartStatus;

namespace CameraCompanion.Devices.Storage.Disks.Private
{
    internal sealed class DiskHealthService : IDiskHealthService
    {
        private const int OverallHealthOk = 1;

        private readonly INvrDiskSmartStatusClientWrapper nvrDiskSmartStatusClientWrapper;
        private readonly IDiskClientWrapper diskClientWrapper;
        private readonly INvrSystemService nvrSystemService;

        public DiskHealthService(
            INvrDiskSmartStatusClientWrapper nvrDiskSmartStatusClientWrapper,
            IDiskClientWrapper diskClientWrapper,
            INvrSystemService nvrSystemService)
        {
            this.nvrDiskSmartStatusClientWrapper = nvrDiskSmartStatusClientWrapper;
            this.diskClientWrapper = diskClientWrapper;
            this.nvrSystemService = nvrSystemService;
        }

        /// <summary>
        /// Get nvr disk health
        /// </summary>
        public async Task<DiskHealthStatus> GetNvrDiskHealthAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                var capabilities = await nvrSystemService.GetCapabilitiesAsync(device, ct);
                var cgiSupported = capabilities.SupportsDiskCgi;
                if (cgiSupported)
                {
                    var diskHealths = await diskClientWrapper.GetDiskHealthAsync(device, ct);
                    // Only the entry whose Id is exactly "HDD_DISK" counts; if none exists, the
                    // method returns null rather than a default status.
                    var diskHealth = diskHealths.FirstOrDefault(d => d.DiskId == "HDD_DISK");
                    return diskHealth is null ? null : new DiskHealthStatus("HDD_DISK", diskHealth.OverallHealth == OverallHealthOk, GetTemperatureInCelsius(diskHealth), diskHealth.Wear);
                }

                var diskSmartStatus = await nvrDiskSmartStatusClientWrapper.GetDiskSmartStatusAsync(device, ct);
                // SMART status supplies a ready health flag and temperature, which are used
                // unchanged; wear is -1, matching DiskHealthStatus.WearNotSupported.
                return diskSmartStatus is null ? null : new DiskHealthStatus("HDD_DISK", diskSmartStatus.SmartDiskStatus, diskSmartStatus.DiskTemperature, -1);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get nvr disk health for {device}. {e}");
                return null;
            }
        }

        /// <summary>
        /// Get sd card health
        /// </summary>
        public async Task<IImmutableList<DiskHealthStatus>> GetSdCardHealthAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            try
            {
                var diskHealths = await diskClientWrapper.GetDiskHealthAsync(device, ct);
                var diskHealthStatus = diskHealths
                    .Where(s => s.DiskId.Contains("SD_DISK", System.StringComparison.OrdinalIgnoreCase))
                    .Select(s => new DiskHealthStatus(s.DiskId, s.OverallHealth == OverallHealthOk, GetTemperatureInCelsius(s), s.Wear));
                return diskHealthStatus.ToImmutableArray();

            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get sd cards health for {device}. {e}");
                // Null, not an empty list, signals that the query itself failed.
                return null;
            }
        }

        private static int GetTemperatureInCelsius(DiskHealth diskHealth)
        {
            // For example, 310 Kelvin gives 37. A missing or negative reading gives 0, the same
            // result as a real reading of 273.
            return diskHealth.Temperature.HasValue && diskHealth.Temperature >= 0 ? diskHealth.Temperature.Value - 273 : 0; // Temperature is in Kelvin, so convert it to celsius.
        }
    }
}
