/*
 * Clears the selected view mode settings stored for a camera, as one step of camera removal.
 * ShouldExecuteAsync runs the step only when the settings service reports at least one selected
 * view mode for the camera id. ExecuteAsync then asks the service to remove them.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Media.ViewModes;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	internal class CameraSettingsRemover : IRemoveCameraOperation
	{
		private readonly ISelectedViewModeSettingService selectedViewModeSettingService;

		public CameraSettingsRemover(ISelectedViewModeSettingService selectedViewModeSettingService)
		{
			this.selectedViewModeSettingService = selectedViewModeSettingService;
		}

		public OperationOrder OperationOrder => OperationOrder.RemoveCameraSettings;

		public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			return Task.FromResult(selectedViewModeSettingService.HasAnySelectedViewMode(camera.Id));
		}

		public Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			// A failed removal is only logged, by serial number. The step still returns Continue,
			// so later removal steps still run.
			if (!selectedViewModeSettingService.RemoveSelectedViewModes(camera.Id))
			{
				Log.Warn("Failed to remove settings for camera {0}.", camera.SerialNumber);
			}

			return Task.FromResult(RemoveCameraFlow.Continue);
		}
	}
}
