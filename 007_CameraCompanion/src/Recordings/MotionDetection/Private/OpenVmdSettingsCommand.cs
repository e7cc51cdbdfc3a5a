/*
 * Opens the motion detection configuration dialog for the camera that is currently selected.
 * Whether the command is available is decided by a device command service. The constructor gives
 * that service reachability and configurability predicates, plus a custom async check that the
 * selected camera has motion detection capability. The check first looks for a running application
 * named Vmd4Name among the cached installed applications, then falls back to a cached lite-support
 * lookup. Execution looks up the selected camera again at run time and does nothing if it is not
 * found.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common;
using CameraCompanion.Common.UI.Commands;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Recordings.MotionDetection.Private.Validation;

using Telvonex.Core.DependencyInjection;
using Common;
using Common.Commands;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
	[SingleInstance]
	internal class OpenVmdSettingsCommand : AsyncCommandBase, IOpenVmdSettingsCommand
	{
		/// <summary>
		/// Matched against application names with exact string equality, unlike VmdService, which
		/// matches application IDs.
		/// </summary>
		internal const string Vmd4Name = "vmd";

		private readonly IVmdDialogService vmdDialogService;
		private readonly ICameraService cameraService;
		private readonly ICameraSelectionService cameraSelectionService;
		private readonly IDeviceCommandService deviceCommandService;
		private readonly IInstalledApplicationsCache installedApplicationsCache;
		private readonly IVmdLiteSupportedCache vmdLiteSupportedCache;

		public OpenVmdSettingsCommand(IVmdDialogService vmdDialogService,
			ICameraService cameraService,
			ICameraSelectionService cameraSelectionService,
			IDeviceCommandService deviceCommandService,
			IInstalledApplicationsCache installedApplicationsCache,
			IVmdLiteSupportedCache vmdLiteSupportedCache)
		{
			this.vmdDialogService = vmdDialogService;
			this.cameraService = cameraService;
			this.cameraSelectionService = cameraSelectionService;
			this.deviceCommandService = deviceCommandService;
			this.installedApplicationsCache = installedApplicationsCache;
			this.vmdLiteSupportedCache = vmdLiteSupportedCache;

			// The custom predicate is passed as a method group, so every evaluation re-reads the
			// current selection rather than the camera selected at construction.
			deviceCommandService
				.RegisterDevicePredicate(CommandPredicates.DeviceIsReachable)
				.RegisterCameraPredicate(CommandPredicates.CameraIsReachable)
				.RegisterDevicePredicate(CommandPredicates.DeviceIsConfigurable)
				.RegisterCustomPredicate(SelectedCameraHasVmdCapabilitiesAsync);
		}

		public override string TrackName { get; } = "Open motion detection settings dialog command";

		public override bool CanExecute(object parameter = null)
		{
			return deviceCommandService.CanExecute();
		}

		public override async Task ExecuteAsync(object parameter = null)
		{
			// If the selected id no longer resolves to a camera, execution ends quietly.
			// CancellationToken.None means the dialog call cannot be cancelled from here.
			if (cameraService.TryGetCamera(cameraSelectionService.SelectedCameraId, out var camera))
			{
				await vmdDialogService.DisplayVmdConfigurationDialogAsync(camera, CancellationToken.None);
			}
		}

		public async Task<bool> HasVmdCapabilitiesAsync(SerialNumber serialNumber)
		{
			var installedAcaps = await installedApplicationsCache.GetInstalledApplicationsAsync(serialNumber);
			// Only applications with Running status count. An installed but stopped one falls
			// through to the lite-support check.
			if (installedAcaps
			    .Where(acap => acap.Status == Telvonex.Vapix.Applications.ApplicationStatus.Running)
			    .Any(a => a.Name == Vmd4Name))
			{
				return true;
			}

			var vmdLiteSupport = await vmdLiteSupportedCache.TryGetAsync(serialNumber);

			// Any VmdLiteSupport value other than Yes, including a failed or unknown lookup
			// result, gives false.
			return vmdLiteSupport == VmdLiteSupport.Yes;
		}

		private async Task<bool> SelectedCameraHasVmdCapabilitiesAsync()
		{
			// camExist is reused as the result, so a missing camera gives false without querying
			// either cache.
			var camExist = cameraService.TryGetCamera(cameraSelectionService.SelectedCameraId, out var camera);
			if (camExist)
			{
				camExist = await HasVmdCapabilitiesAsync(camera.SerialNumber);
			}
			return camExist;
		}
	}
}
