/*
 * Drives the wizard page where cameras with no tilt orientation get one chosen. Each forward
 * activation clears the applied flag and asks the helper which wizard cameras are unset. It then
 * adds a view model for each new device through the UI dispatcher and removes view models whose
 * camera is no longer in the wizard. The page is marked skipped when none remain. Validation
 * passes only after that work has finished and every listed device has an orientation other than
 * NotApplicable. On forward navigation the chosen values are copied back onto the matching
 * WizardCamera objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.Wizard;
using Common.Help;
using Common.Mediating;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    internal sealed class TiltOrientationWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, ITiltOrientationWizardPageViewModel
    {
        private readonly Func<TiltOrientationDevice, IDeviceTiltOrientationViewModel> deviceViewModelProvider;
        private readonly ITiltOrientationHelper tiltOrientationHelper;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Stays false while activation rebuilds the list, so OnValidate fails in that window. It
        /// becomes true once SetTiltOrientationDevicesAsync completes, whether or not devices
        /// remain.
        /// </summary>
        private bool hasAppliedConfiguration;

        public TiltOrientationWizardPageViewModel(Func<TiltOrientationDevice, IDeviceTiltOrientationViewModel> deviceViewModelProvider, 
            ITiltOrientationHelper tiltOrientationHelper, IMediator mediator, IDispatcherService dispatcherService)
            : base(mediator)
        {
            this.deviceViewModelProvider = deviceViewModelProvider;
            this.tiltOrientationHelper = tiltOrientationHelper;
            this.dispatcherService = dispatcherService;
            this.Devices = new ObservableCollection<IDeviceTiltOrientationViewModel>();
        }
        
        public override string PageTitle => Resources.WizardPage_TiltOrientation_Title;
        
        public override HelpId HelpId => HelpId.TiltOrientation;

        public ObservableCollection<IDeviceTiltOrientationViewModel> Devices { get; }

        protected override string GuideText => Resources.WizardPage_TiltOrientation_GuideText;

        protected override bool OnValidate()
        {
            return hasAppliedConfiguration && this.Devices.All(d => d.TiltOrientation != TiltOrientation.NotApplicable) && base.OnValidate();
        }

        protected override async Task OnActivatedAsync(WizardDirection direction)
        {
            // A backward activation leaves the list, the applied flag and the skip state exactly
            // as the last forward activation set them.
            if (direction == WizardDirection.Backwards)
            {
                // We don't want to handle this, since it will take some time, and we don't want to miss a forwards-event since we are in the process.
                return;
            }
            
            var camerasToConfigure = ConfigurationResult.WizardDevices.OfType<WizardCamera>().ToList();
            this.hasAppliedConfiguration = false;
            var setTiltOrientationDevicesAsync = await this.SetTiltOrientationDevicesAsync(camerasToConfigure);
            // True when there are no cameras, none are unset, or the list is empty after pruning.
            this.IsSkipped = !setTiltOrientationDevicesAsync;
            this.hasAppliedConfiguration = true;
        }

        protected override void OnNavigateForward()
        {
            foreach (var wizardCamera in ConfigurationResult.WizardDevices.OfType<WizardCamera>().ToList())
            {
                // Matched by serial number. A camera without a view model keeps whatever
                // TiltOrientation it already had.
                var deviceViewModel = this.Devices.FirstOrDefault(d => d.TiltOrientationDevice.SerialNumber == wizardCamera.SerialNumber);
                if (deviceViewModel != null)
                {
                    wizardCamera.TiltOrientation = deviceViewModel.TiltOrientation;
                }
            }
        }

        private async Task<bool> SetTiltOrientationDevicesAsync(List<WizardCamera> camerasToConfigure)
        {
            // Both early exits clear the list, so view models from an earlier activation do not
            // stay on the page.
            if (!camerasToConfigure.Any())
            {
                Info("No devices to configure");
                this.Devices.Clear();
                return false;
            }
            
            var unsetTiltOrientationDevices = this.tiltOrientationHelper.BuildUnsetDevices(camerasToConfigure);
            
            if (!unsetTiltOrientationDevices.Any())
            {
                Info("No devices has unset tilt orientation");
                this.Devices.Clear();
                return false;
            }

            foreach (var device in unsetTiltOrientationDevices)
            {
                // A view model that already exists for the serial is kept, so a choice made before
                // going back and then forward again survives. Each Add is awaited on the UI thread
                // before the next device is handled.
                if (this.Devices.All(d => d.TiltOrientationDevice.SerialNumber != device.SerialNumber))
                {
                    var deviceViewModel = this.deviceViewModelProvider.Invoke(device);
                    await this.dispatcherService.DispatchOnUIThreadAsync(() => this.Devices.Add(deviceViewModel));
                }
            }

            // Removes only view models whose serial is not among the wizard's cameras at all. A
            // device that is still in the wizard stays listed. ToList takes a snapshot so the
            // collection is not enumerated while it changes.
            foreach (var device in this.Devices.Where(vm => camerasToConfigure.All(c => c.SerialNumber != vm.TiltOrientationDevice.SerialNumber)).ToList())
            {
                this.dispatcherService.DispatchOnUIThread(() => this.Devices.Remove(device)); 
            }

            // Any remaining view model means the page is shown rather than skipped.
            return this.Devices.Any();
        }
    }
}
