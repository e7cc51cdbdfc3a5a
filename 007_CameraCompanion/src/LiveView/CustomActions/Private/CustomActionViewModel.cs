/*
 * Represents one custom action of a camera by mirroring the state of the action's virtual port and
 * offering a command that triggers it. The constructor subscribes to the service's state stream
 * for this camera's serial number and port, and each notification updates PortState and IsChecked.
 * The trigger command passes the last received PortState back to the service to decide the toggle
 * direction. Failures are handed to the error handler.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using Cameras;
    using Devices.IOPorts;

    internal class CustomActionViewModel : ViewModelBase, IDisposable
    {
        private readonly ICustomActionService customActionService;
        private readonly ICustomActionErrorHandler customActionErrorHandler;
        private readonly IDisposable customActionStateChangedSubject;
        private readonly Camera camera;

        public CustomActionViewModel(CustomActionViewModelParameters customActionViewModelParameters, ICustomActionService customActionService, ICustomActionErrorHandler customActionErrorHandler)
        {
            Parameter.RequiresNotNull(customActionViewModelParameters);
            this.customActionService = customActionService;
            this.customActionErrorHandler = customActionErrorHandler;

            this.camera = customActionViewModelParameters.Camera;
            this.VirtualPort = customActionViewModelParameters.VirtualPort;
            this.CustomActionType = customActionViewModelParameters.CustomActionType;
            this.TriggerCustomActionCommand = new RelayCommandAsync(this.TriggerCustomActionAsync);
            this.Name = customActionViewModelParameters.Name;
            this.customActionStateChangedSubject =
                    customActionService.CustomActionStateChanged(camera.SerialNumber, VirtualPort)
                                       .Subscribe(this.HandleVirtualInputStateChanged);
        }

        public string Name { get; }

        public CustomActionType CustomActionType { get; }

        /// <summary>
        /// Set only from state notifications, so the view cannot change it directly.
        /// </summary>
        public bool IsChecked
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public PortState PortState
        {
            get { return Get<PortState>(); }
            private set { Set(value); }
        }

        public ICommand TriggerCustomActionCommand{ get; }

        private uint VirtualPort { get; }

        public void Dispose()
        {
            this.customActionStateChangedSubject?.Dispose();
        }

        private void HandleVirtualInputStateChanged(CustomActionNotification customActionNotification)
        {
            PortState = customActionNotification.PortState;

            // Only Unlimited actions show as checked, and only while their port is active. For
            // example, a Fixed action stays unchecked even while its port reads Active.
            IsChecked = PortState == PortState.Active && CustomActionType == CustomActionType.Unlimited;
        }

        private async Task TriggerCustomActionAsync()
        {
            // A false result from the service is reported to the error handler with the camera and
            // the action name. Exceptions are not caught here.
            if (!await this.customActionService.TriggerCustomActionAsync(this.camera.Device, VirtualPort, CustomActionType, PortState))
            {
                this.customActionErrorHandler.Handle(this.camera, this.Name);
            }
        }
    }
}
