/*
 * Reads and writes NTP server settings across devices. Reading queries every PritaRo device and
 * every other device with no stream storage selected. It then folds their configs into one summary
 * whose flags tell whether all configured devices use the default server, all share one custom
 * server, or differ. Writing sends one address to all PritaRo devices first and then to the other
 * devices. Devices whose update failed are gathered into a concurrent bag and returned as the
 * result.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.TimeSettings.Private.Ntp;
using CameraCompanion.Properties;
using Common;
using Common.NetUtilities;

namespace CameraCompanion.Devices.TimeSettings.Private.TimeDialog
{
    internal class TimeSettingsDialogService : ITimeSettingsDialogService
    {
        private readonly IDeviceService deviceService;
        private readonly IDeviceFactory deviceFactory;
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IInternalNtpSettingsService ntpSettingsService;

        public TimeSettingsDialogService(IDeviceService deviceService, IDeviceFactory deviceFactory, ISelectedStorageService selectedStorageService, IInternalNtpSettingsService ntpSettingsService)
        {
            this.deviceService = deviceService;
            this.deviceFactory = deviceFactory;
            this.selectedStorageService = selectedStorageService;
            this.ntpSettingsService = ntpSettingsService;
        }

        public async Task<NtpSettings> GetNtpSettingsAsync(CancellationToken ct)
        {
            IEnumerable<DeviceNtpConfig> devicesNtpSettings = await GetCameraNtpSettingsAsync(ct);
            IEnumerable<DeviceNtpConfig> nvrNtpSettings = await GetNvrNtpSettingsAsync(ct);
            return ToNtpSettings(devicesNtpSettings.Concat(nvrNtpSettings));
        }

        public async Task<NtpOperationResult> SetNtpServerAsync(string ntpServerAddress, CancellationToken ct)
        {
            // A null address is rejected before any device is contacted.
            Parameter.RequiresNotNull(ntpServerAddress);

            Log.Info($"Setting NTP server to: {ntpServerAddress}.");

            IEnumerable<CompanionDevice> allNvrs = deviceService.GetDevices(ProductType.PritaRo);
            IEnumerable<CompanionDevice> allOtherDevices = await GetNonNvrDevicesWithoutStreamStorageAsync();
            // A ConcurrentBag is used because the per-device tasks below run in parallel and may
            // add failures at the same time.
            ConcurrentBag<Device> failedDevices = new ConcurrentBag<Device>();
            // All PritaRo devices are updated and awaited before the other devices start, and
            // within each group the updates run in parallel.
            await Task.WhenAll(allNvrs.Select(d => new NtpParameter(deviceFactory.Create(d.SerialNumber), d.ProductType, ntpServerAddress)).Select(p => SetNtpServerAsync(p, failedDevices, ct)));
            await Task.WhenAll(allOtherDevices.Select(d => new NtpParameter(deviceFactory.Create(d.SerialNumber), d.ProductType, ntpServerAddress)).Select(p => SetNtpServerAsync(p, failedDevices, ct)));

            if (failedDevices.Any())
            {
                Log.Warn("Failed to set NTP server on " + string.Join(", ", failedDevices.Select(d => d.SerialNumber)) + ".");
            }
            else
            {
                Log.Debug($"All devices updated successfully.");
            }

            return new NtpOperationResult(failedDevices);
        }

        /// <summary>
        /// A false result from the settings service marks the device as failed. Exceptions are not
        /// caught here, so they fault the outer WhenAll.
        /// </summary>
        private async Task SetNtpServerAsync(NtpParameter parameter, ConcurrentBag<Device> failedDevices, CancellationToken ct)
        {
            if (!await ntpSettingsService.SetNtpServerAsync(parameter, ct))
            {
                failedDevices.Add(parameter.Device);
            }
        }

        private async Task<IEnumerable<DeviceNtpConfig>> GetCameraNtpSettingsAsync(CancellationToken ct)
        {

            // The storage-filtered device list is awaited first, and then each device's NTP config
            // is fetched in parallel.
            return await Task.WhenAll((await GetNonNvrDevicesWithoutStreamStorageAsync()).Select(d => new { Device = deviceFactory.Create(d.SerialNumber), d.ProductType }).Select(d => ntpSettingsService.GetNtpSettingsAsync(d.Device, d.ProductType, ct)));
        }

        private async Task<IEnumerable<DeviceNtpConfig>> GetNvrNtpSettingsAsync(CancellationToken ct)
        {
            return await Task.WhenAll(deviceService.GetDevices(ProductType.PritaRo)
                .Select(d => new { Device = deviceFactory.Create(d.SerialNumber), d.ProductType })
                .Select(d => ntpSettingsService.GetNtpSettingsAsync(d.Device, d.ProductType, ct)));
        }

        /// <summary>
        /// Devices are checked one at a time, awaiting each storage lookup in turn. A device is
        /// kept only if none of its selected storage keys is a StreamStorage.
        /// </summary>
        private async Task<IEnumerable<CompanionDevice>> GetNonNvrDevicesWithoutStreamStorageAsync()
        {
            List<CompanionDevice> devicesWithoutStreamStorage = new List<CompanionDevice>();
            foreach (CompanionDevice device in deviceService.GetDevices().Where(d => d.ProductType != ProductType.PritaRo))
            {
                if (!(await selectedStorageService.GetSelectedStoragesAsync(device.SerialNumber)).Keys.Any(k => k is StreamStorage))
                {
                    devicesWithoutStreamStorage.Add(device);
                }
            }

            return devicesWithoutStreamStorage;
        }

        /// <summary>
        /// Only devices with IsConfigured count, and the checks run in order so the first match
        /// wins. Example: three configured devices on custom servers A, A and B pass the all-custom
        /// test but have two distinct addresses, so the result has all flags false and carries A,
        /// the first custom address.
        /// </summary>
        private static NtpSettings ToNtpSettings(IEnumerable<DeviceNtpConfig> ntpResults)
        {
            List<DeviceNtpConfig> configuredNtpResults = ntpResults.Where(result => result.IsConfigured).ToList();

            // With no configured devices, all flags are false and the address is null.
            if (configuredNtpResults.Count == 0)
            {
                return new NtpSettings(false, false, false, null);
            }

            if (configuredNtpResults.All(result => result.IsUsingDefaultNtp))
            {
                Log.Info("Cameras are using default NTP server");
                return new NtpSettings(true, false, false, null);
            }

            if (configuredNtpResults.All(result => result.IsUsingCustomNtp) && 1 < configuredNtpResults.Distinct((r1, r2) => r1.CustomNtpAddress == r2.CustomNtpAddress).Count())
            {
                Log.Info("Cameras are using different custom NTP servers");
                var customNtpAddress = configuredNtpResults.First(result => result.IsUsingCustomNtp).CustomNtpAddress;
                return new NtpSettings(false, false, false,customNtpAddress);
            }

            // Reached only when every custom address is equal, so the first one stands for all of
            // them.
            if(configuredNtpResults.All(result => result.IsUsingCustomNtp))
            {
                string ntpAddress = configuredNtpResults.First(result => result.IsUsingCustomNtp).CustomNtpAddress;
                Log.Info("Cameras are using custom NTP server: {0}", ntpAddress);
                return new NtpSettings(false, true, true, ntpAddress);
            }

            // For a mix of default and custom servers, the flags stay false but the first custom
            // address is still returned, and UpdateViewModel can use it to prefill the dialog.
            if (configuredNtpResults.Any(result => result.IsUsingCustomNtp))
            {
                Log.Info("Cameras are using both default and custom NTP servers");
                string ntpAddress = configuredNtpResults.First(result => result.IsUsingCustomNtp).CustomNtpAddress;
                return new NtpSettings(false, false, false, ntpAddress);
            }

            // Reached when the configured devices report neither all default, nor all custom, nor
            // any custom NTP.
            return new NtpSettings(false, false, false, null);
        }
    }
}
