/*
 * Runs NVR storage setup for a batch of setup-wizard cameras and returns the cameras whose storage
 * succeeded. Every installer plugin gets the whole batch at once and handles only the cameras
 * whose storage type it recognises. Each result replaces the storage provider on the matching
 * camera in place. Then the quota is refreshed on every NVR the batch touches. If a quota update
 * fails, that NVR's cameras are switched to failed storage and the failure is reported through the
 * mediator.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.Vapix;
using CameraCompanion.Installation;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using Common;
using Common.Mediating;
using Common.Telemetry;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private
{
    internal class NvrStorageInstallationService : INvrStorageInstallationService
    {
        /// <summary>
        /// Each plugin handles one storage-information type, so a camera is installed only by the
        /// plugins that recognise its provider.
        /// </summary>
        private readonly IEnumerable<INvrStorageInstallerPlugin> storageInstallerPlugins;
        private readonly INvrQuotaService nvrQuotaService;
        private readonly IMediator mediator;
        /// <summary>
        /// The helper is lazy, so it is only created the first time a quota update throws.
        /// </summary>
        private readonly Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper;

        public NvrStorageInstallationService(
            IEnumerable<INvrStorageInstallerPlugin> storageInstallerPlugins,
            INvrQuotaService nvrQuotaService,
            IMediator mediator,
            Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper)
        {
            this.storageInstallerPlugins = storageInstallerPlugins;
            this.nvrQuotaService = nvrQuotaService;
            this.mediator = mediator;
            this.installationErrorTelemetryHelper = installationErrorTelemetryHelper;
        }

        public async Task<IImmutableList<WizardCamera>> PrepareNvrStorageAndGetUpdatedCamerasAsync(IImmutableList<WizardCamera> cameras, CancellationToken ct)
        {
            cameras.RequiresNotNull();

            // The affected NVRs are collected before installation replaces any camera's storage
            // provider. Duplicates that several plugins report for the same NVR are merged by
            // Device equality.
            var affectedNvrDevices = storageInstallerPlugins.SelectMany(i => i.GetAffectedNvrDevices(cameras)).Distinct().ToList();
            var installResults = await ExecuteInstallationsAsync(cameras, ct);
            foreach (var cameraInstallResult in installResults)
            {
                // Single throws if no camera, or more than one camera, has the serial of a result,
                // so serials in the batch must be unique.
                var camera = cameras.Single(c => c.SerialNumber == cameraInstallResult.SerialNumber);
                camera.StorageInformationProvider = new SimpleStorageProvider(cameraInstallResult.StorageInformation);
            }

            // A camera whose installation failed is dropped here, so its NVR's quota update does
            // not count it.
            var updatedCameras = cameras.Where(c => !c.StorageInformationProvider.Is<FailedStorageInfo>()).ToImmutableArray();

            Log.Info($"Updating quota for NVRs: {string.Join(", ", affectedNvrDevices.Select(n => n.SerialNumber))}, and for cameras: {string.Join(", ", updatedCameras.Select(c => c.SerialNumber))}");

            // The quota updates run concurrently, one per NVR. A camera marked failed during them
            // stays in the returned list, because that list was built above, but its provider now
            // holds FailedStorageInfo.
            await Task.WhenAll(affectedNvrDevices.Select(nvr => UpdateQuotaOnNvrAsync(nvr, updatedCameras, ct)));

            return updatedCameras;
        }

        /// <summary>
        /// Only VapixException is handled. It is treated the same as a false return, but it also
        /// sends telemetry and an NVR-level notification.
        /// </summary>
        private async Task UpdateQuotaOnNvrAsync(Device nvrDevice, IImmutableList<WizardCamera> cameras, CancellationToken ct)
        {
            bool success;
            try
            {
                success = await nvrQuotaService.UpdateQuotaAsync(nvrDevice, ct);
            }
            catch (VapixException e)
            {
                installationErrorTelemetryHelper.Value.SendInstallationError("Failed to update quota on NVR.", TelemetryLabel.NvrInstallationStorageFailure, null, nvrDevice, e);
                Log.Warn($"Failed to update NVR storage on {nvrDevice}. {e}.");
                NotifyInstallationProgressForDevice(nvrDevice, DeviceInstallationStatus.FailedToSetUpStorageQuota, StatusType.Error);
                success = false;
            }

            if (!success)
            {
                // The `as` cast yields null for storage without an NVR, so only cameras recorded
                // on this NVR's serial are marked failed.
                foreach (var camera in cameras.Where(c => (c.StorageInformationProvider.Get() as IStorageInformationWithNvrDevice)?.NvrSerialNumber == nvrDevice.SerialNumber))
                {
                    camera.StorageInformationProvider = new SimpleStorageProvider(new FailedStorageInfo("Storage setup failed."));
                    NotifyInstallationProgressForDevice(camera, DeviceInstallationStatus.FailedToSetUpStorageQuota, StatusType.Error);
                }
            }
        }

        private async Task<IEnumerable<CameraInstallResult>> ExecuteInstallationsAsync(IEnumerable<WizardCamera> cameras, CancellationToken ct)
        {
            // All plugins run concurrently and their per-camera results are flattened into one
            // sequence. If any plugin throws, the exception propagates out of WhenAll.
            return (await Task.WhenAll(storageInstallerPlugins.Select(i => i.InstallAsync(cameras, ct)))).SelectMany(r => r);
        }

        /// <summary>
        /// The default status type is Trace, and every call in this class passes Error.
        /// </summary>
        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace)
        {
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
    }
}
