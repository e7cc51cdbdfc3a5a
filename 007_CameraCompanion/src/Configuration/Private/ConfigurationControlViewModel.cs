/*
 * Backs the configuration view, which has a fixed list of configuration pages and the page now
 * shown. The constructor builds the list in display order: camera settings, two device pages made
 * by a factory, notifications, users, site and customize. It opens on camera settings. Setting
 * CurrentConfigurationItem logs the change, remembers the outgoing page for NavigateToPrevious,
 * tells the selected-item service and records a telemetry event. Only after all that does it store
 * the new value.
 */
using System;
using System.Collections.ObjectModel;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.CloudStorage;
using CameraCompanion.Configuration.NonCameraDevice;
using CameraCompanion.Configuration.Notifications;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Configuration.Private.Cameras;
using CameraCompanion.Configuration.Private.Customize;
using CameraCompanion.Configuration.Private.Sites;
using CameraCompanion.Configuration.Private.Users;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using Common.Help;
using Common.Telemetry;
using Telvonex.Core.Logging;
using CameraCompanion.Properties;
using CameraCompanion.Common.FeatureSettings;
using static System.Linq.Enumerable;

namespace CameraCompanion.Configuration.Private
{
	[SingleInstance]
	internal class ConfigurationControlViewModel : ViewModelBase, IConfigurationControlViewModel
	{
		private readonly ISelectedConfigurationItemService selectedConfigurationItemService;
		private IConfigurationItem previousConfigurationItem;
		
		public ConfigurationControlViewModel(ICameraSettingsControlViewModel cameraSettingsControlViewModel,
			INotificationsConfigurationViewModel notificationsConfigurationViewModel, ICustomizeControlViewModel customizeControlViewModel,
			ISiteControlViewModel siteControlViewModel,
			IUsersViewModel usersViewModel, ICloudStorageConfigurationViewModel cloudStorageConfigurationViewModel,
			Func<DevicesConfigurationViewModelParameters, IDevicesConfigurationViewModel> devicesConfigurationViewModelProvider, ISelectedConfigurationItemService selectedConfigurationItemService, ICloudStorageEnabledSetting cloudStorageEnabledSetting)
		{
			this.selectedConfigurationItemService = selectedConfigurationItemService;
			// Going through the setter here means the selected-item service learns of camera
			// settings during construction. TrackSubmenuUsed sends nothing while the current item
			// is still null.
			CurrentConfigurationItem = cameraSettingsControlViewModel;
			var configurationItems = new ObservableCollection<IConfigurationItem>
			{
				cameraSettingsControlViewModel,

				devicesConfigurationViewModelProvider(new DevicesConfigurationViewModelParameters(Resources.DeviceConfiguration_Recorders,
					            "Recorder", ProductType.PritaRo)),

				devicesConfigurationViewModelProvider(new DevicesConfigurationViewModelParameters(Resources.DeviceConfiguration_OtherDevices,
					            "Other",
					            ProductType.Speaker, ProductType.StrobeSiren, ProductType.IoModule,
					            ProductType.PeopleCounter)),
				notificationsConfigurationViewModel,
				usersViewModel,
				siteControlViewModel,
				customizeControlViewModel
			};
			ConfigurationItems = configurationItems;
		}
		
		public ObservableCollection<IConfigurationItem> ConfigurationItems
		{
			get => Get<ObservableCollection<IConfigurationItem>>();

			private set => Set(value);
		}

		public IConfigurationItem CurrentConfigurationItem
		{
			get => Get<IConfigurationItem>();
			set
			{
				if (value != null) {
					Log.Info("ControlEvent - Changing configuration page to {0}", value);
				}
				
				// This is read before Set below, so it captures the outgoing page.
				// NavigateToPrevious assigns it back through this same setter, so calling
				// NavigateToPrevious twice toggles between the two pages.
				previousConfigurationItem = CurrentConfigurationItem;
				selectedConfigurationItemService.SetSelected(value);
				// This is called before Set, so inside TrackSubmenuUsed CurrentConfigurationItem
				// is still the old page, while the event is named after the new page.
				TrackSubmenuUsed(value);
				Set(value);
			}
		}
		public HelpId HelpId => CurrentConfigurationItem.HelpId;

		public string TrackName => "Configuration view";
		
		public void NavigateToPrevious()
		{
			CurrentConfigurationItem = previousConfigurationItem;
		}

		private void TrackSubmenuUsed(IConfigurationItem newConfigurationItem)
		{
			// This skips telemetry when there is no current page yet, as on the first assignment,
			// and when the new value is null.
			if (CurrentConfigurationItem != null && newConfigurationItem != null)
			{
				var tracker = TrackData.Create().AddName(newConfigurationItem.TrackName);
				Track.Event(TelemetryCategory.Navigation, TelemetryLabel.SubMenuUsed, tracker);
			}
		}
	}
}
