/*
 * Drives the device-selection page of the WebRTC wizard. On a forward entry it lists only devices
 * the WebRTC service reports as supported, preselects the device already chosen elsewhere in the
 * app, and seeds the wizard result with the current site. Each row's IsSelectedChanged event
 * adjusts SelectedDevicesCount, which OnValidate uses to enable the Install button. Moving forward
 * replaces the result's device list with the rows selected at that moment, and the install page
 * reads that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.NorraRia;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using CameraCompanion.Wizard;
using Common;
using Common.Help;
using Common.Mediating;
using Microsoft.Expression.Interactivity.Core;

namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    internal sealed class WebRtcDevicesWizardPageViewModel : WizardPageBase<InstallWebRtcConfigurationResult>, IWebRtcDevicesWizardPageViewModel
    {
        private readonly IDeviceService deviceService;
        private readonly IDeviceSelectionService deviceSelectionService;
        private readonly IWebRtcService webRtcService;
        private readonly ISiteService siteService;
        private readonly INameService nameService;

        public override string PageTitle { get; } = "Select devices";

        protected override string GuideText { get; } = $"To use Advanced Settings we need to update the device. Select which device(s) to be updated for Advanced Settings.{Environment.NewLine}" +
                                                               "Only supported devices are shown.";

        /// <summary>
        /// DeviceCollection is a view created once over this instance in the constructor, so the
        /// list is cleared and refilled rather than replaced.
        /// </summary>
        private readonly ConcurrentObservableCollection<IWebRtcDeviceViewModel> deviceItems = new ConcurrentObservableCollection<IWebRtcDeviceViewModel>();

        public WebRtcDevicesWizardPageViewModel(
            IMediator mediator,
            IDeviceService deviceService,
            IDeviceSelectionService deviceSelectionService,
            IWebRtcService webRtcService,
            ISiteService siteService,
            INameService nameService)
            : base(mediator)
        {
            this.deviceService = deviceService;
            this.deviceSelectionService = deviceSelectionService;
            this.webRtcService = webRtcService;
            this.siteService = siteService;
            this.nameService = nameService;
            DeviceCollection = CollectionViewSource.GetDefaultView(deviceItems);
            NextButtonText = Properties.Resources.Common_Install;
            SelectAllCommand = new ActionCommand(SelectAllExecute);
        }

        public int SelectedDevicesCount
        {
            get => Get<int>();
            set => Set(value);
        }

        public ICollectionView DeviceCollection { get; }

        public ICommand SelectAllCommand
        {
            get;
        }

        public override HelpId HelpId { get; }

        protected override async Task OnActivatedAsync(WizardDirection direction)
        {
            // Returning from the install page keeps the existing rows and selection instead of
            // reloading them.
            if (direction == WizardDirection.Backwards)
            {
                return;
            }

            // Handlers are removed before Clear and the count is reset, so dropped rows can no
            // longer move a count that now starts from 0.
            foreach (var device in deviceItems)
            {
                device.IsSelectedChanged -= ViewModelOnIsSelectedChanged;
            }

            deviceItems.Clear();
            SelectedDevicesCount = 0;

            var devices = deviceService.GetDevices();
            // Starts every support check at once, pairing each device with its task so the answers
            // can be matched back after WhenAll.
            var todo = devices
                .Select(x => (x, webRtcService.IsWebRtcSupportedAsync(x.SerialNumber)))
                .ToImmutableArray();

            // All checks finish here, so reading Result below does not block; a faulted check
            // makes this await throw.
            await Task.WhenAll(todo.Select(x => x.Item2));

            var viewModels = todo
                .Where(x => x.Item2.Result)
                .Select(x => x.x)
                .Select(CreateDeviceViewModel)
                .ToImmutableArray();

            foreach (var viewModel in viewModels)
            {
                // Subscribing before the preselection below lets that selection reach the counting
                // handler as well.
                viewModel.IsSelectedChanged += ViewModelOnIsSelectedChanged;
            }

            if (deviceSelectionService.TryGet(out var serialNumber))
            {
                // SingleOrDefault throws if two supported devices share the serial number; if the
                // chosen device is not supported it yields null and nothing is preselected.
                var selectedDevice = viewModels.SingleOrDefault(x => x.SerialNumber == serialNumber);
                if (selectedDevice != null)
                {
                    selectedDevice.IsSelected = true;
                }
            }

            deviceItems.AddRange(viewModels);
            // The check comes after the rows are added, so without a current site the list is
            // still filled but activation ends with this exception.
            if (!siteService.TryGetCurrentSite(out var currentSite))
            {
                throw new InvalidOperationException("Not logged in to site");
            }

            // Seeds the result with the preselected rows, zero or one at this point;
            // OnNavigateForward replaces this list.
            BasicConfigurationResult = new InstallWebRtcConfigurationResult(currentSite, viewModels.Where(x => x.IsSelected).Cast<IWebRtcDeviceViewModel>().ToImmutableArray());
            // Marks the page as not skipped.
            IsSkipped = false;
        }

        protected override bool OnValidate()
        {
            // Install stays disabled until at least one device is selected, in addition to the
            // base checks.
            return SelectedDevicesCount > 0 && base.OnValidate();
        }

        protected override void OnNavigateForward()
        {
            // With keeps the site from the seeded result and swaps in the current selection.
            BasicConfigurationResult = ConfigurationResult.With(deviceItems.Where(d => d.IsSelected).ToImmutableArray());
            base.OnNavigateForward();
        }

        private void SelectAllExecute()
        {
            if (deviceItems.IsEmpty())
            {
                return;
            }

            // Toggles the whole list: with 2 of 3 rows selected all become selected, with 3 of 3
            // all are cleared.
            var selectAll = !deviceItems.All(d => d.IsSelected);
            foreach (var factoryDevice in deviceItems)
            {
                factoryDevice.IsSelected = selectAll;
            }
        }

        private WebRtcDeviceViewModel CreateDeviceViewModel(CompanionDevice device)
        {
            return new WebRtcDeviceViewModel(
                device.Model,
                device.ProductType,
                device.SerialNumber,
                nameService.TryGetName(device.SerialNumber, out var name) ? name : string.Empty,
                WebRtcStatus.None);
        }

        private void ViewModelOnIsSelectedChanged(object sender, SelectedStateChangedEventArgs e)
        {
            // Each event moves the count by exactly one, so it is correct only while every row is
            // subscribed once.
            SelectedDevicesCount += e.Action == SelectionAction.Select ? 1 : -1;
        }
    }
}
