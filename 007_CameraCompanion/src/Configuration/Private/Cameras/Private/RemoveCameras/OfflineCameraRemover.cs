/*
 * Removes the camera's offline device entry, and the users on it, by serial number through the
 * offline device service, as a step that runs on every camera removal.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.OfflineMode;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	internal class OfflineCameraRemover : IRemoveCameraOperation
	{
		private readonly IOfflineDeviceService offlineDeviceService;

		public OfflineCameraRemover(IOfflineDeviceService offlineDeviceService)
		{
			this.offlineDeviceService = offlineDeviceService;
		}

		public OperationOrder OperationOrder => OperationOrder.RemoveOfflineDeviceUser;

		public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
		{
			// Always true, so this step runs for every removal whatever the options are, and the
			// arguments are not checked here.
			return Task.FromResult(true);
		}

		public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			// The caller's token is passed on. A false result is only logged, and removal
			// continues.
			if (!await offlineDeviceService.RemoveAsync(camera.SerialNumber, ct))
			{
				Log.Warn($"Removal of offline device {camera} or users upon it failed.");
			}

			return RemoveCameraFlow.Continue;
		}
	}
}
