/*
 * Installs NVR tunnel storage for cameras. Each camera is registered on the NVR as an external
 * device with its credential, and, when the NVR lacks disk CGI support, is given a storage volume
 * whose maximum age is the requested retention. The wizard path groups cameras by serial number
 * and reads NVR capabilities and volumes once per NVR. It then installs each device in turn,
 * turning failures into failed results with telemetry. InstallStorageAsync is a single-device path
 * that instead skips volume setup when the NVR exposes the disk-management API. Both paths try to
 * enable IPv6 on the camera before registering it.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private.Tunnel
{
    using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
	using Telvonex.Core.Logging;
	using Telvonex.Vapix;
    using CameraCompanion.Installation;
    using global::Common;
    using global::Common.Telemetry;
	using Configuration.Caching.Nvr;
	using Devices.Api;
	using Devices.Nvr.System;
	using Info;
	using SetupWizard;
    using Wrappers.Vapix.Nvr.Storage.Volume;

	internal class NvrTunnelStorageInstallationService : NvrStorageInstallerPluginBase<StreamStorageInfo>, INvrTunnelStorageInstallationService, INvrStreamStorageInstallationService
	{
		readonly INvrTunnelStorageService nvrTunnelStorageService;
		readonly INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper;
		readonly IIpv6DeviceStorageService ipv6DeviceStorageService;
		readonly IDeviceFactory deviceFactory;
		readonly INvrSystemService nvrSystemService;
		readonly IApiService apiService;
		readonly Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper;

		public NvrTunnelStorageInstallationService(
			INvrTunnelStorageService nvrTunnelStorageService,
			INvrStorageVolumeClientWrapper nvrStorageVolumeClientWrapper,
			IIpv6DeviceStorageService ipv6DeviceStorageService,
			IDeviceFactory deviceFactory,
			INvrSystemService nvrSystemService,
			IApiService apiService,
			Lazy<IInstallationErrorTelemetryHelper> installationErrorTelemetryHelper) : base(deviceFactory)
		{
			this.nvrTunnelStorageService = nvrTunnelStorageService;
			this.nvrStorageVolumeClientWrapper = nvrStorageVolumeClientWrapper;
			this.ipv6DeviceStorageService = ipv6DeviceStorageService;
			this.deviceFactory = deviceFactory;
			this.nvrSystemService = nvrSystemService;
			this.apiService = apiService;
			this.installationErrorTelemetryHelper = installationErrorTelemetryHelper;
		}

		/// <summary>
		/// Returns false if the external device step fails and true once the disk-management API is
		/// found. Otherwise it returns the outcome of creating or updating the camera's volume from
		/// storageVolumes.
		/// </summary>
		public async Task<bool> InstallStorageAsync(
			Device device,
			StreamStorageInfo info,
			IEnumerable<NvrStorageVolumeInfo> storageVolumes,
			CancellationToken ct)
		{
			string cameraSerial = device.SerialNumber;
			var nvrDevice = deviceFactory.Create(info.NvrSerialNumber);
			await ipv6DeviceStorageService.TryEnableIpv6AndWaitForDeviceAsync(device, ct);

			if (!await CreateOrUpdateDeviceAsync(info, device, ct))
			{
				Log.Warn($"Failed to create or update NVR device for {device} on {nvrDevice}.");
				return false;
			}

			// The NVR's API list decides here, whereas the wizard path uses the SupportsDiskCgi
			// capability.
			if (await apiService.IsApiAvailableAsync(deviceFactory.Create(info.NvrSerialNumber), "disk-management", ct))
			{
				return true;
			}

			if (await SetupVolumeAsync(nvrDevice, storageVolumes, cameraSerial, ct, info.RetentionTimeInDays))
			{
				return true;
			}

			Log.Warn($"Failed to create or update volume for {device} on {nvrDevice}.");
			return false;
		}

		protected override async Task<IEnumerable<CameraInstallResult>> InstallStoragePerNvrAsync(
			IEnumerable<WizardCamera> camerasToBeInstalledOnThisNvr, CancellationToken ct)
		{
			// Storage info from the first camera is treated as shared by the whole batch, so the
			// sequence must be non-empty and all cameras must target the same NVR.
			var nonCameraSpecificNvrInformation =
				(StreamStorageInfo) camerasToBeInstalledOnThisNvr.First().StorageInformationProvider.Get(0);
			var nvrDevice = deviceFactory.Create(nonCameraSpecificNvrInformation.NvrSerialNumber);
			try
			{
				return await InstallCamerasOnNvrAsync(camerasToBeInstalledOnThisNvr, nvrDevice, ct);
			}
			catch (VapixException ex)
			{
				Log.Warn("Failed to prepare tunnel storage on NVR:" +
				         $" {nonCameraSpecificNvrInformation.NvrSerialNumber}. {ex}");
			}
			// Only VapixException is caught, and it marks every camera in the batch as failed;
			// other exceptions propagate.
			return CreateFailedInstallResults(camerasToBeInstalledOnThisNvr);
		}

		private async Task<IEnumerable<CameraInstallResult>> InstallCamerasOnNvrAsync(IEnumerable<WizardCamera>
			camerasToBeInstalledOnThisNvr, Device nvrDevice, CancellationToken ct)
		{
			var result = new List<CameraInstallResult>();
			// Grouping by serial installs each physical device once. For example, cameras A, A and
			// B give two groups, two installs and three results, one per wizard camera.
			var devicesToBeInstalledOnThisNvr = camerasToBeInstalledOnThisNvr.GroupBy(camera => camera.SerialNumber)
				.ToList();
			Log.Debug("Prepare NVR tunnel storage.");

			var nvrCapabilitiesInfo = await nvrSystemService.GetCapabilitiesAsync(nvrDevice, ct);
			// With disk CGI support no volumes are needed, so an empty list replaces the volume
			// query. Otherwise that query runs once for the whole NVR.
			var storageVolumes = nvrCapabilitiesInfo.SupportsDiskCgi
				? new List<NvrStorageVolumeInfo>()
				: await nvrStorageVolumeClientWrapper.ListStorageVolumesAsync(nvrDevice, ct);

			foreach (var deviceCameraList in devicesToBeInstalledOnThisNvr)
			{
				var installResult =
					await InstallCameraOnNvrAsync(nvrDevice, deviceCameraList, storageVolumes, nvrCapabilitiesInfo.SupportsDiskCgi, ct);
				result.AddRange(installResult);
			}
			return result;
		}

		private async Task<List<CameraInstallResult>> InstallCameraOnNvrAsync(
			Device nvrDevice,
			IEnumerable<WizardCamera> deviceCameraList,
			IEnumerable<NvrStorageVolumeInfo> storageVolumes,
			bool supportsDiskCgi,
			CancellationToken ct)
		{
			// The group's first camera supplies the serial and storage info for every camera in
			// the group.
			var wizardCamera = deviceCameraList.First();
			var cameraSerial = wizardCamera.SerialNumber;
			var info = (StreamStorageInfo) wizardCamera.StorageInformationProvider.Get(0);
			await ipv6DeviceStorageService.TryEnableIpv6AndWaitForDeviceAsync(wizardCamera, ct);

			if (!await CreateOrUpdateDeviceAsync(info, wizardCamera, ct))
			{
				return GetFailedStorageInfo(deviceCameraList, nvrDevice, "Failed to create or update NVR.");
			}
			// Volume setup is skipped entirely when the NVR supports disk CGI.
			if (!supportsDiskCgi)
			{
				// The retention period from the storage info is passed through here, so it replaces
				// the 30-day default.
				if (!await SetupVolumeAsync(nvrDevice, storageVolumes, cameraSerial, ct, info.RetentionTimeInDays))
				{
					return GetFailedStorageInfo(deviceCameraList, nvrDevice, "Failed to setup volume on NVR.");
				}
			}

			// Every camera in the group gets a success result carrying the same storage info.
			return deviceCameraList.Select(camera => new CameraInstallResult(camera, info)).ToList();
		}

		private List<CameraInstallResult> GetFailedStorageInfo(IEnumerable<WizardCamera> deviceCameraList,
			Device nvrDevice, string errorMessage)
		{
			foreach (var c in deviceCameraList)
			{
				// One telemetry error is sent per camera, and the same message becomes each
				// camera's FailedStorageInfo.
				installationErrorTelemetryHelper.Value.SendInstallationError(errorMessage,
					TelemetryLabel.NvrStorageInstall, c, nvrDevice);
			}

			return deviceCameraList
				.Select(camera => new CameraInstallResult(camera, new FailedStorageInfo(errorMessage)))
				.ToList();
		}

		private async Task<bool> SetupVolumeAsync(
			Device nvrDevice,
			IEnumerable<NvrStorageVolumeInfo> storageVolumes,
			string cameraSerial,
			CancellationToken ct,
			int? retentionTimeInDays = null)
		{
			// An existing volume is matched by ordinal string equality between its MacAddress and
			// the camera serial. The first match is updated; otherwise a new volume is created.
			var existingStorageVolume = storageVolumes.FirstOrDefault(v => v.MacAddress == cameraSerial);
			// Without a retention value the volume keeps 30 days: null gives 30, while 7 gives 7.
			int maxAge = retentionTimeInDays ?? 30;
			if (existingStorageVolume != null)
			{
				return await UpdateVolumeAsync(nvrDevice, existingStorageVolume, ct, maxAge);
			}

			var createVolumeResult = await CreateVolumeAsync(nvrDevice, cameraSerial, ct, maxAge);

			return createVolumeResult.Success;
		}

		private async Task<bool> CreateOrUpdateDeviceAsync(StreamStorageInfo info, Device device, CancellationToken ct)
		{
			var nvrDevice = deviceFactory.Create(info.NvrSerialNumber);

			// ShouldBeUpdated chooses updating an existing external device over creating a new
			// one, and both use the credential from the storage info.
			if (info.ShouldBeUpdated)
			{
				return await nvrTunnelStorageService.UpdateExternalDeviceAsync(nvrDevice, device, info.Credential, ct);
			}

			return await nvrTunnelStorageService.CreateExternalDeviceAsync(nvrDevice, device, info.Credential, ct);
		}

		private async Task<CreateStorageVolumeResult> CreateVolumeAsync(
			Device nvrDevice, string cameraSerial, CancellationToken ct, int maxAge)
		{
			Log.Info(string.Format(CultureInfo.InvariantCulture,
				$"Creating volume for {cameraSerial} on {nvrDevice} with max age {maxAge}"));
			var result = await nvrStorageVolumeClientWrapper.CreateStorageVolumeAsync(nvrDevice, cameraSerial, maxAge, ct);
			// Failure is only logged, and the result is returned so SetupVolumeAsync can read
			// Success.
			if (!result.Success)
			{
				Log.Warn($"Failed to create volume on {nvrDevice} for {cameraSerial}.");
			}

			return result;
		}

		private async Task<bool> UpdateVolumeAsync(Device nvrDevice, NvrStorageVolumeInfo existingStorageVolume,
			CancellationToken ct, int maxAge)
		{
			Log.Info(string.Format(CultureInfo.InvariantCulture,
				$"Updating volume {existingStorageVolume.StorageId} with max age {maxAge}"));
			// Updates target the existing volume's StorageId rather than the camera serial.
			var success = await nvrStorageVolumeClientWrapper.UpdateStorageVolumeAsync(nvrDevice,
				existingStorageVolume.StorageId, maxAge, ct);
			if (!success)
			{
				Log.Warn($"Failed to update volume on {nvrDevice} for {existingStorageVolume.StorageId}.");
			}

			return success;
		}
	}
}
