/*
 * Deletes the recording groups held on the recorder of a camera being removed, when the user chose
 * to remove recordings. ExecuteAsync finds the recording device for the camera's serial number and
 * does nothing if that device is the camera itself. Otherwise, if the recorder offers the
 * recording-group API, it deletes the groups for every camera on the same device.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices.Api;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.RecordedVideoProvider;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	internal class RecordingGroupRemover : IRemoveCameraOperation
	{
		private readonly IRecordedVideoProviderService recordedVideoProviderService;
		private readonly IApiService apiService;
		private readonly IRecordingGroupService recordingGroupService;
		private readonly ICameraService cameraService;

		public RecordingGroupRemover(
			IRecordedVideoProviderService recordedVideoProviderService,
			IApiService apiService,
			IRecordingGroupService recordingGroupService,
			ICameraService cameraService)
		{
			this.recordedVideoProviderService = recordedVideoProviderService;
			this.apiService = apiService;
			this.recordingGroupService = recordingGroupService;
			this.cameraService = cameraService;
		}

		public OperationOrder OperationOrder => OperationOrder.RemoveRecordingGroups;

		public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			return Task.FromResult(options.RemoveRecordings);
		}

		public async Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(options, nameof(options));

			Log.Info($"Removing recording groups for camera {camera}");

			var recorder = await recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, ct);
			// Matching serial numbers mean the camera records to itself, so there is no separate
			// recorder holding recording groups to delete.
			if (recorder.SerialNumber == camera.SerialNumber)
			{
				Log.Debug("Recordings stored on camera, no further action");
				return RemoveCameraFlow.Continue;
			}

			if (await apiService.IsApiAvailableAsync(recorder, "recording-group", ct))
			{
				// Groups are deleted for all cameras sharing camera.Device, not only the removed
				// one, and the deletes run concurrently. For example, a device with three cameras
				// gives three delete calls against the same recorder.
				await Task.WhenAll(cameraService
					.GetCamerasForDevice(camera.Device)
					.Select(c => recordingGroupService.DeleteRecordingGroupsAsync(recorder, c, ct)));
			}
			else
			{
				Log.Debug($"Recorder {recorder} does not support recording group API, no further action");
			}

			return RemoveCameraFlow.Continue;
		}
	}
}
