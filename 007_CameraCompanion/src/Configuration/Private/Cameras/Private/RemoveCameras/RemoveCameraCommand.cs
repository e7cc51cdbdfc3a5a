/*
 * Runs the remove-camera action. It reads the selected camera, works out how its recordings are
 * stored, and opens the removal dialog with a RemovableCamera describing it. If the dialog is
 * confirmed with recording removal checked, the shared refresh command runs afterwards. A
 * pending-execution flag disables the command while a run is in progress.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Storage;
using CommandBase = Common.Commands.AsyncCommandBase;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
	[SingleInstance]
	internal class RemoveCameraCommand : CommandBase, IRemoveCameraCommand
	{
		private readonly ICameraSelectionService cameraSelectionService;
		private readonly ICameraService cameraService;
		private readonly ISelectedStorageService selectedStorageService;
		private readonly IViewService viewService;
		private readonly IRefreshCommand refreshCommand;
		private readonly INameService nameService;
		private readonly Func<RemovableCamera, IRemoveCameraDialogViewModel> dialogViewModelProvider;

		public override string TrackName => "Remove camera command";

		/// <summary>
		/// CanExecute reads this flag while ExecuteAsync runs. While it is true, the command stays
		/// disabled until the run's finally block clears it.
		/// </summary>
		private volatile bool hasPendingExecution;

		public RemoveCameraCommand(
			ICameraSelectionService cameraSelectionService,
			ICameraService cameraService,
			ISelectedStorageService selectedStorageService,
			IViewService viewService,
			IRefreshCommand refreshCommand,
			INameService nameService,
			Func<RemovableCamera, IRemoveCameraDialogViewModel> dialogViewModelProvider)
		{
			this.cameraSelectionService = cameraSelectionService;
			this.cameraService = cameraService;
			this.selectedStorageService = selectedStorageService;
			this.viewService = viewService;
			this.refreshCommand = refreshCommand;
			this.nameService = nameService;
			this.dialogViewModelProvider = dialogViewModelProvider;
		}

		public override bool CanExecute(object parameter = null)
		{
			return !hasPendingExecution;
		}

		public override async Task ExecuteAsync(object parameter = null)
		{
			try
			{
				hasPendingExecution = true;
				Log.Info("ControlEvent - Confirm remove camera");

				var selectedCameraId = cameraSelectionService.SelectedCameraId;
				if (selectedCameraId == CameraId.None)
				{
					Log.Info("ControlEvent - No camera selected.");
					return;
				}

				var camera = cameraService.TryGetCamera(selectedCameraId);
				if (camera == null)
				{
					Log.Warn("ControlEvent - Selected camera {0} not found.", selectedCameraId);
					return;
				}

				// The storage type decides what the dialog receives. NetworkShareStorage gives its
				// path, with camera recordings true and stream recordings false. StreamStorage
				// gives a null path with both flags true. Any other storage gives a null path with
				// both flags false.
				var usedStorage = await selectedStorageService.GetSelectedStorageAsync(selectedCameraId);
				string networkSharePath = null;
				if (usedStorage is NetworkShareStorage networkShareStorage)
				{
					networkSharePath = networkShareStorage.NetworkShareInfo.Path;
				}

				bool isEventUsingCameraRecordings = usedStorage is StreamStorage || usedStorage is NetworkShareStorage;
				bool isEventUsingStreamRecordings = usedStorage is StreamStorage;

				var removableCamera = new RemovableCamera(
					camera, nameService.GetNameOrSerialNumber(camera.SerialNumber), networkSharePath, isEventUsingCameraRecordings, isEventUsingStreamRecordings);

				var viewModel = dialogViewModelProvider.Invoke(removableCamera);
				// Comparing with true treats any dialog result other than true as not confirmed.
				// The refresh runs only after confirmation with recording removal checked.
				if (viewService.ShowDialog<RemoveCameraDialog>(viewModel) == true && viewModel.IsRemoveRecordingsChecked)
				{
					await refreshCommand.ExecuteAsync(null);
				}
			}
			finally
			{
				// This runs on every exit, including the early returns, so the command is always
				// re-enabled. InvalidateRequerySuggested makes bound controls query CanExecute
				// again and pick up the change.
				hasPendingExecution = false;
				CommandManager.InvalidateRequerySuggested();
				Log.Info("Done");
			}
		}
	}
}
