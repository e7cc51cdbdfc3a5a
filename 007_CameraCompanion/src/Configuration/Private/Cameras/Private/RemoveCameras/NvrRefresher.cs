/*
 * Refreshes the cached configuration of the NVR devices linked to a camera being removed, when the
 * camera's selected storage is a StreamStorage. The NVR devices are looked up by the camera's
 * serial number, and a refresh is started using each NVR's own serial number.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices.Cache.RefreshCommand;
using CameraCompanion.Devices.Storage;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	internal class NvrRefresher : IRemoveCameraOperation
	{
		private readonly INvrDevicesCacheService nvrDevicesService;
		private readonly ISelectedStorageService selectedStorageService;
		private readonly IConfigurationCacheRefresher configurationCacheRefresher;

		public NvrRefresher(
			INvrDevicesCacheService nvrDevicesService,
			ISelectedStorageService selectedStorageService,
			IConfigurationCacheRefresher configurationCacheRefresher)
		{
			this.nvrDevicesService = nvrDevicesService;
			this.selectedStorageService = selectedStorageService;
			this.configurationCacheRefresher = configurationCacheRefresher;
		}

		public OperationOrder OperationOrder => OperationOrder.RefreshNvr;

		public async Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			// Network share storage does not match here; NvrNetworkShareRemover covers it when
			// recordings are removed.
			return await selectedStorageService.GetSelectedStorageAsync(camera.Id) is StreamStorage;
		}

		public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			Log.Info($"Refreshing NVR device for camera {camera}");

			var devices = await nvrDevicesService.GetStorageDevicesForDeviceAsync(camera.SerialNumber);
			foreach (var nvr in devices)
			{
				// The refresh task is not awaited, with FailOnFaulted attached instead. As a
				// result, ExecuteAsync returns Continue once all refreshes have started, not once
				// they have finished. An empty device list starts nothing.
				configurationCacheRefresher.RefreshAsync(nvr.SerialNumber).FailOnFaulted();
			}

			return RemoveCameraFlow.Continue;
		}
	}
}
