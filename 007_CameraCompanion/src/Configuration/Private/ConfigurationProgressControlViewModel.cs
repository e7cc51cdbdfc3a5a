/*
 * Shows, for one camera, the description of the configuration operation now running on it. At
 * construction it looks up the camera's device serial number once. It subscribes to configuration
 * status notifications filtered to this camera, and hands the subscription to the disposer so that
 * it ends when the camera is removed. Each notification rewrites Description, which stays empty
 * unless the device is in maintenance.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.CollectionChanges;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Configuration.Private.Cameras;
using Common;
using static System.Globalization.CultureInfo;

namespace CameraCompanion.Configuration.Private
{
	internal class ConfigurationProgressControlViewModel : ViewModelBase, IConfigurationProgressControlViewModel
	{
		private readonly IMaintenanceStatusService maintenanceStatusService;
		private readonly SerialNumber serialNumber;

		public ConfigurationProgressControlViewModel(CameraId cameraId, ICameraService cameraService,
			IConfigurationStatusService configurationStatusService, IMaintenanceStatusService maintenanceStatusService, IDisposer disposer)
		{
			this.maintenanceStatusService = maintenanceStatusService;
			// The serial number is resolved only once. If the camera has no device,
			// SerialNumber.Empty is kept and used for the later maintenance checks.
			serialNumber = cameraService.TryGetDevice(cameraId, out var device) ? device.SerialNumber : SerialNumber.Empty;

			var statusChanged = configurationStatusService.CameraConfigurationStatusChanged
			                                              .Where(n => n.CameraId == cameraId)
			                                              .Subscribe(OnStatusChanged);
			
			disposer.DisposeWhenCameraIsRemoved(statusChanged, cameraId);
		}

		public string Description
		{
			get => Get<string>();

			private set => Set(value);
		}

		private void OnStatusChanged(CameraConfigurationStatusNotification statusNotification)
		{
			if (!maintenanceStatusService.IsInMaintenance(serialNumber))
			{
				Description = string.Empty;

				return;
			}

			// This takes the first operation whose status is Ongoing. If no operation is ongoing,
			// or that operation's description is null, the text is empty.
			Description = statusNotification.ConfigurationOperations
			                                .FirstOrDefault(operation => operation.Status == OperationStatus.Ongoing)
			                                ?.Description ?? string.Empty;
		}
	}
}
