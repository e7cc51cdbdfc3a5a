/*
 * Removes the camera's network share from each NVR storage device linked to it, as a step of
 * camera removal. The step applies only when the user chose to remove recordings and the camera's
 * selected storage is a NetworkShareStorage. ExecuteAsync looks up the NVR devices in the cache by
 * the camera's serial number and removes the share on all of them at once.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Storage;
using Common;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	internal class NvrNetworkShareRemover : IRemoveCameraOperation
	{
		private readonly INvrStorageApiService nvrStorageApiService;
		private readonly INvrDevicesCacheService nvrDevicesCacheService;
		private readonly ISelectedStorageService selectedStorageService;

		public NvrNetworkShareRemover(
			INvrStorageApiService nvrStorageApiService,
			INvrDevicesCacheService nvrDevicesCacheService,
			ISelectedStorageService selectedStorageService)
		{
			this.nvrStorageApiService = nvrStorageApiService;
			this.nvrDevicesCacheService = nvrDevicesCacheService;
			this.selectedStorageService = selectedStorageService;
		}

		public OperationOrder OperationOrder => OperationOrder.RemoveNvrNetworkShare;

		public async Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			// Without RemoveRecordings the share is kept, and the storage lookup is skipped.
			if (!options.RemoveRecordings)
			{
				return false;
			}

			return await selectedStorageService.GetSelectedStorageAsync(camera.Id) is NetworkShareStorage;
		}

		public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			Log.Info($"Removing NVR network device for camera {camera}");

			var devices = await nvrDevicesCacheService.GetStorageDevicesForDeviceAsync(camera.SerialNumber);
			var count = devices.Count;
			// Exactly one NVR is expected, but any other count is only logged. The share is still
			// removed from every device found, and an empty list does nothing.
			if (count != 1)
			{
				Log.Info($"Unexpected count ({count}) of network device found for camera {camera}");
			}

			await Task.WhenAll(devices.Select(nvr => RemoveShareAsync(nvr, camera.SerialNumber)));
			return RemoveCameraFlow.Continue;
		}

		/// <summary>
		/// Failures are handled separately for each NVR: a false result or a VapixException is
		/// logged as a warning and swallowed. This means one failing NVR neither faults the
		/// Task.WhenAll nor stops the others. The caller's token is not passed to the share
		/// removal.
		/// </summary>
		private async Task RemoveShareAsync(Device nvrDevice, SerialNumber serialNumber)
		{
			try
			{
				if (!await nvrStorageApiService.RemoveShareAsync(nvrDevice, serialNumber, CancellationToken.None))
				{
					Log.Warn($"Could not remove share for device {serialNumber} from NVR {nvrDevice}.");
					return;
				}

				Log.Debug($"Network share removed for device {serialNumber} from NVR {nvrDevice}.");
			}
			catch (VapixException e)
			{
				Log.Warn($"Failed to remove share for device {serialNumber} from NVR {nvrDevice}. {e}.");
			}
		}
	}
}
