/*
 * Exposes the custom actions of one camera as a menu item and decides whether they can be invoked.
 * The constructor subscribes to device status changes filtered to the camera's serial number. It
 * then starts an asynchronous load that fetches the device's custom action rules, has the builder
 * turn them into child view models, reads the current status and raises change notifications for
 * every property. Pushed status updates and the finished load both write the same status field
 * that CanInvokeCustomActions reads.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Cameras;
    using Devices;
    using Devices.Status;

    internal class CustomActionMenuItemViewModel : ViewModelBase, ICustomActionMenuItemViewModel, IDisposable
    {
        private readonly ICustomActionService customActionService;
        private readonly ICustomActionViewModelBuilder customActionViewModelBuilder;
        private readonly IDeviceStatusService deviceStatusService;
        private readonly IDisposable deviceStatusChangedSubscription;
        private DeviceStatus deviceStatus;

        public CustomActionMenuItemViewModel(Camera camera, ICustomActionService customActionService, ICustomActionViewModelBuilder customActionViewModelBuilder, IDeviceStatusService deviceStatusService)
        {
            Parameter.RequiresNotNull(camera);

            this.customActionService = customActionService;
            this.customActionViewModelBuilder = customActionViewModelBuilder;
            this.deviceStatusService = deviceStatusService;

            deviceStatusChangedSubscription = deviceStatusService.StatusChanged
                .Where(notification => notification.SerialNumber == camera.SerialNumber)
                .Subscribe(HandleDeviceStatusChanged);

            // The load is not awaited, so the constructor returns before CustomActionViewModels is
            // set, and the list stays null until then.
            GenerateAndSetNewViewModelsAsync(camera).FailOnFaulted();
        }

        public IEnumerable<CustomActionViewModel> CustomActionViewModels { get; private set; }

        /// <summary>
        /// This is false while the list is still null or empty, for example for a camera with no
        /// custom action rules. Otherwise it is true only when the last known status is Ok.
        /// </summary>
        public bool CanInvokeCustomActions => (CustomActionViewModels?.Any() ?? false) && deviceStatus == DeviceStatus.Ok;

        /// <summary>
        /// Each child view model holds its own state subscription, so the children are disposed
        /// along with the status subscription.
        /// </summary>
        public void Dispose()
        {
            deviceStatusChangedSubscription?.Dispose();
            if (this.CustomActionViewModels != null)
            {
                foreach (CustomActionViewModel customActionViewModel in this.CustomActionViewModels)
                {
                    customActionViewModel.Dispose();
                }
            }
        }

        private async Task<IEnumerable<CustomActionViewModel>> BuildCustomActionViewModelsAsync(Camera camera)
        {
            var retrievedCustomActions = await this.customActionService.GetCustomActionsAsync(camera.Device);
            return this.customActionViewModelBuilder.BuildCustomActionViewModels(camera, retrievedCustomActions);
        }

        private async Task GenerateAndSetNewViewModelsAsync(Camera camera)
        {
            this.SetViewModels(await this.BuildCustomActionViewModelsAsync(camera));
            // The status is read after the build finishes, which overwrites any status pushed
            // through HandleDeviceStatusChanged while the load was running.
            this.deviceStatus = this.deviceStatusService.GetStatus(camera.SerialNumber);
            this.NotifyAllPropertiesChanged();
        }

        private void SetViewModels(IEnumerable<CustomActionViewModel> newCustomActionViewModels)
        {
            this.CustomActionViewModels = newCustomActionViewModels;
        }

        private void HandleDeviceStatusChanged(DeviceStatusChangedNotification notification)
        {
            deviceStatus = notification.Status;
            NotifyAllPropertiesChanged();
        }
    }
}
