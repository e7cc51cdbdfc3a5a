/*
 * Installs NVR network-share storage for cameras, either ahead of time for one device through
 * PrepareStorageAsync or per NVR batch through InstallStoragePerNvrAsync. Both paths choose
 * between creating the NVR storage device plus a share, or reusing the storage device and updating
 * or creating its share, depending on IsDeviceInstalledOnNvr. Shares are first set up with
 * DefaultTemporaryQuotaSize, and PrepareStorageAsync then asks the quota service to recompute
 * quotas on the NVR. Every share create or update generates a fresh password. The result carries
 * that password together with the NVR address from the IP address cache and the configured share
 * name. Step failures become FailedStorageInfo, telemetry events or log warnings rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.ExceptionHandling;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private;
using Common;
using Common.Telemetry;
using CameraCompanion.Installation;
using CameraCompanion.SetupWizard;
using CameraCompanion.Settings;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private.NetworkShare
{
    internal class NvrNetworkShareInstallationService : NvrStorageInstallerPluginBase<NvrDeviceStorageInfo>,
                                                  INvrNetworkShareInstallationService
    {
        /// <summary>
        /// Quota passed to every share created or updated here; PrepareStorageAsync replaces it
        /// afterwards with a call to the quota service.
        /// </summary>
        private const int DefaultTemporaryQuotaSize = 0;

        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly INvrShareNameSetting shareNameSetting;
        private readonly INvrQuotaService nvrQuotaService;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IPrepareStorageService prepareStorageService;
        private readonly IDeviceFactory deviceFactory;
        /// <summary>
        /// Lazy, so the telemetry helper is only resolved when an installation error is actually
        /// reported.
        /// </summary>
        private readonly Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper;

        public NvrNetworkShareInstallationService(INvrStorageApiService nvrStorageApiService,
                                                  INvrShareNameSetting shareNameSetting,
                                                  INvrQuotaService nvrQuotaService,
                                                  IIpAddressCache ipAddressCache,
                                                  IPrepareStorageService prepareStorageService,
                                                  IDeviceFactory deviceFactory,
                                                  Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper)
            : base(deviceFactory)
        {
            this.nvrStorageApiService = nvrStorageApiService;
            this.shareNameSetting = shareNameSetting;
            this.nvrQuotaService = nvrQuotaService;
            this.ipAddressCache = ipAddressCache;
            this.prepareStorageService = prepareStorageService;
            this.deviceFactory = deviceFactory;
            this.installationErrorTelemetryHelper = installationErrorTelemetryHelper;
        }

        public async Task<NetworkShareInfo> PrepareStorageAsync(NvrDeviceStorageInfo nvrDeviceStorageInfo, SerialNumber serial, CancellationToken ct)
        {
            // Throws on a null storage info; serial may still be null here and is only used when a
            // new storage device is created.
            Parameter.RequiresNotNull(nvrDeviceStorageInfo, nameof(nvrDeviceStorageInfo));

            try
            {
                // No camera is passed to either call here, so any telemetry sent from these steps
                // has a null camera.
                var newStorageInfo = nvrDeviceStorageInfo.IsDeviceInstalledOnNvr
                    ? await UpdateDeviceAndShareAsync(nvrDeviceStorageInfo, DefaultTemporaryQuotaSize, null, ct)
                    : await CreateDeviceAndShareAsync(nvrDeviceStorageInfo, serial, null, ct);

                //Unable to determine quota at this point before logging in camera
                var nvrDevice = deviceFactory.Create(nvrDeviceStorageInfo.NvrSerialNumber);
                // The quota update runs even when the share step failed, and a false result
                // discards whatever share was set up.
                var succeedToUpdateQuota = await nvrQuotaService.UpdateQuotaAsync(nvrDevice, ct);
                if (!succeedToUpdateQuota)
                {
                    Log.Warn($"Unable to update quota for {nvrDevice}");
                    return null;
                }

                // A FailedStorageInfo, or any other non-share result, makes the cast yield null,
                // so callers see null for every kind of failure.
                return (newStorageInfo as NvrShareStorageInfo)?.ShareToInstall;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to update NVR storage on {nvrDeviceStorageInfo.NvrSerialNumber}. {e}.");
            }

            return null;
        }

        protected override async Task<IEnumerable<CameraInstallResult>> InstallStoragePerNvrAsync(IEnumerable<WizardCamera> camerasToBeInstalledOnThisNvr, CancellationToken ct)
        {
            var result = new List<CameraInstallResult>();
            // Requires at least one camera, because First throws on an empty sequence and this
            // line sits outside the try. The value is used only to name the NVR in the failure
            // log.
            var nonCameraSpecificNvrInformation = (NvrDeviceStorageInfo)camerasToBeInstalledOnThisNvr
                .First().StorageInformationProvider.Get();

            try
            {
                // Cameras with the same serial number share one storage setup, so the NVR is
                // configured once per device rather than once per camera.
                var camerasGroupedOnDevice = camerasToBeInstalledOnThisNvr.GroupBy(camera => camera.SerialNumber).ToList();

                Log.Debug("Prepare NVR IPv6 storage called from NvrStorageInstallationService.");

                foreach (var deviceCameraList in camerasGroupedOnDevice)
                {
                    var nvrStorageInfo = (NvrDeviceStorageInfo)deviceCameraList.First().StorageInformationProvider.Get();

                    var wizardCamera = deviceCameraList.First();

                    IStorageInformation newStorageInfo;
                    if (nvrStorageInfo.IsDeviceInstalledOnNvr)
                    {
                        // The camera's existing share is unmounted and unbound before the NVR-side
                        // share is updated. Errors from this step are swallowed so the update
                        // still runs.
                        await UnmountAndUnbindDueToCameraBugAsync(wizardCamera, wizardCamera.ProductType, ct);
                        newStorageInfo = await UpdateDeviceAndShareAsync(nvrStorageInfo, DefaultTemporaryQuotaSize, wizardCamera, ct);
                    }
                    else
                    {
                        newStorageInfo = await CreateDeviceAndShareAsync(nvrStorageInfo, deviceCameraList.First().SerialNumber, wizardCamera, ct);
                    }

                    // Each camera in the group gets the same storage result, including a
                    // FailedStorageInfo when a step failed without throwing.
                    result.AddRange(deviceCameraList.Select(camera => new CameraInstallResult(camera, newStorageInfo)));
                }

                return result;
            }
            catch (VapixException e)
            {
                // A VapixException from any device discards the results already gathered for
                // earlier devices, and every camera in this batch is reported as failed.
                Log.Warn($"Failed to prepare storage on NVR: " +
                         $"{nonCameraSpecificNvrInformation.NvrSerialNumber}. {e}");
            }

            return CreateFailedInstallResults(camerasToBeInstalledOnThisNvr);
        }

        /// <summary>
        /// Best effort: a VapixException is logged and not rethrown. Other exception types still
        /// propagate to the caller.
        /// </summary>
        private async Task UnmountAndUnbindDueToCameraBugAsync(Device device, Devices.ProductInfo.ProductType productType,
            CancellationToken ct)
        {
            try
            {
                // The WizardCamera from the caller is passed in as the Device here.
                await prepareStorageService.UnmountAndUnbindExistingNetworkShareAsync(device, productType, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to unmount and unbind existing network share. {e.Message}");
            }
        }

        private async Task<IStorageInformation> CreateDeviceAndShareAsync(NvrDeviceStorageInfo nvrStorageInfo, SerialNumber serial,
            WizardCamera camera, CancellationToken ct)
        {
            var nvrDevice = deviceFactory.Create(nvrStorageInfo.NvrSerialNumber);
            // A false result means the NVR refused to create the device. Telemetry is sent and no
            // share is attempted.
            if (!await nvrStorageApiService.CreateStorageDeviceAsync(nvrDevice, serial, ct))
            {
                Log.Warn($"Failed to create NVR device on {nvrDevice}");
                installationErrorTelemetryHelper.Value.SendInstallationError("Failed to create storage device on NVR.", TelemetryLabel.Recorder_Storage_Create_Failed,
                    camera, nvrStorageInfo.SelectedNvr?.NvrDevice);
                return new FailedStorageInfo($"Failed to create NVR device on {nvrDevice}");
            }

            // The new share is named after the same serial that was just used to create the
            // storage device.
            return await CreateShareAsync(nvrStorageInfo, serial, DefaultTemporaryQuotaSize, camera, ct);
        }

        private async Task<IStorageInformation> UpdateDeviceAndShareAsync(NvrDeviceStorageInfo nvrDeviceStorageInfo,
            int quota, WizardCamera camera, CancellationToken ct)
        {
            var nvrDevice = deviceFactory.Create(nvrDeviceStorageInfo.NvrSerialNumber);
            NvrListedNetworkShareInfo existingShare;
            try
            {
                // The share whose MacAddress matches the known storage device is the one reused.
                // If several match, FirstOrDefault picks the first.
                existingShare = (await nvrStorageApiService.ListSharesAsync(nvrDevice, ct))
                    .FirstOrDefault(share => share.MacAddress == nvrDeviceStorageInfo.NvrStorageDevice.MacAddress);
            }
            catch (VapixException e)
            {
                installationErrorTelemetryHelper.Value.SendInstallationError("Failed to list shares on NVR",
                    TelemetryLabel.Recorder_Storage_Create_Failed, camera, nvrDevice, e);
                return new FailedStorageInfo(
                    $"Failed to list shares on NVR: {nvrDeviceStorageInfo.NvrSerialNumber}, {e}");
            }

            //Create if not exist
            if (existingShare == null)
            {
                // When the device exists but has no share, a new share is created using the
                // storage device's MAC address cast to a SerialNumber as its name.
                return await CreateShareAsync(nvrDeviceStorageInfo, (SerialNumber)nvrDeviceStorageInfo.NvrStorageDevice.MacAddress,
                    quota, camera, ct);
            }

            return await UpdateShareAsync(nvrDeviceStorageInfo, existingShare, quota, ct);
        }

        private async Task<IStorageInformation> CreateShareAsync(NvrDeviceStorageInfo nvrStorageInfo, SerialNumber serial,
            int quota, WizardCamera camera, CancellationToken ct)
        {
            // Format "N" gives 32 hex digits with no hyphens, so a new random password is used on
            // each call.
            var sharePassword = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
            // This passes a null user name; the user name in the result comes from the NVR's
            // AddShare response instead.
            var shareParameters = new NvrNetworkShareParameters((string)serial, quota, "Created by Camera Companion",
                null, sharePassword);

            var nvrSerialNumber = nvrStorageInfo.NvrSerialNumber;
            var nvrDevice = deviceFactory.Create(nvrSerialNumber);
            try
            {
                var addShareResult = await nvrStorageApiService.AddShareAsync(nvrDevice, shareParameters, ct);

                // The address reported for the share is read from the cache, not from the NVR
                // response.
                var ipAddressInfo = ipAddressCache.Get(nvrSerialNumber);
                return new NvrShareStorageInfo(
                    nvrSerialNumber,
                    nvrStorageInfo.Name,
                    new NetworkShareInfo(
                        shareNameSetting.Value,
                        ipAddressInfo.Address,
                        addShareResult.SharePath,
                        addShareResult.UserName,
                        sharePassword));
            }
            catch (VapixException e)
            {
                installationErrorTelemetryHelper.Value.SendInstallationError("Failed to create share on NVR.", TelemetryLabel.Recorder_Storage_Create_Failed,
                    camera, nvrDevice, e);
                // The exception text is kept in the failure info so callers can surface the
                // reason.
                return new FailedStorageInfo($"Failed to create share on NVR. {e}.");
            }
        }

        private async Task<NvrShareStorageInfo> UpdateShareAsync(NvrDeviceStorageInfo nvrDeviceStorageInfo,
            NvrListedNetworkShareInfo existingShare, int quota, CancellationToken ct)
        {
            var sharePassword = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
            // This keeps the share's existing user name and only replaces the password and quota.
            var shareParameters = new NvrNetworkShareParameters(existingShare.MacAddress, quota, null,
                existingShare.UserName, sharePassword);

            var nvrDevice = deviceFactory.Create(nvrDeviceStorageInfo.NvrSerialNumber);
            try
            {
                // A false return or a VapixException is only logged. The method goes on to build a
                // result carrying the new password either way.
                if (!await nvrStorageApiService.UpdateShareAsync(nvrDevice, shareParameters, ct))
                {
                    Log.Warn($"Failed to update share: {existingShare.MacAddress} on NVR {nvrDevice}.");
                }
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to update share: {existingShare.MacAddress} on NVR {nvrDevice}. {e}");
            }

            // Keyed by the serial of the device built from NvrSerialNumber, which matches the key
            // CreateShareAsync uses.
            var ipAddressInfo = ipAddressCache.Get(nvrDevice.SerialNumber);
            return new NvrShareStorageInfo(
                nvrDeviceStorageInfo.NvrSerialNumber,
                nvrDeviceStorageInfo.Name,
                new NetworkShareInfo(
                    shareNameSetting.Value,
                    ipAddressInfo.Address,
                    existingShare.Path,
                    existingShare.UserName,
                    sharePassword));
        }
    }
}
