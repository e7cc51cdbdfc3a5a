/*
 * Drives a wizard page that lists devices found by network discovery or entered by hand, and lets
 * the user choose which ones to add. Activation starts a background discovery whose callback feeds
 * AddItem. Each new item is contacted, and once it first reaches Ok status it takes the current
 * auto-select value; selection and status changes then re-run page validation. Every search runs
 * under a token linked to one page-wide source, so a new search cancels the previous one and
 * leaving the page cancels them all. Moving forward is blocked while any selected device needs a
 * firmware restore; otherwise the selected items are copied into the configuration result as
 * wizard devices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Common;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Mediating;
using Common.Settings;
using Common.Telemetering;
using Common.Telemetry;
using CameraCompanion.Cameras.AddCameras.Items;
using CameraCompanion.Cameras.AddCameras.Private.AddManually;
using CameraCompanion.Common.Constants;
using CameraCompanion.Configuration;
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Properties;
using CameraCompanion.Session;
using CameraCompanion.Sites;
using CameraCompanion.Telemetry;
using CameraCompanion.Wizard;
using CameraCompanion.Wizard.Dialog;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Discovery;
using CameraCompanion.Settings;
using DeviceType = CameraCompanion.SetupWizard.Discovery.DeviceType;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal sealed class AddDevicesWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, IAddDevicesWizardPageViewModel
    {
        /// <summary>
        /// Guards mainSearchCts and currentSearchCts, which are swapped by discovery restarts and
        /// by StopDiscovery.
        /// </summary>
        private readonly object ctsLock = new object();
        private readonly IDialogDisplayer dialogDisplayer;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IDispatcherService dispatcherService;
        private readonly ICameraLimitTracker cameraLimitTracker;
        private readonly ICameraService cameraService;
        private readonly ICameraLimitSetting cameraLimitSetting;
        private readonly IViewService viewService;
        private readonly IDiscoveryService discoveryService;
        private readonly ISiteSessionService siteSessionService;
        private readonly IDeviceService deviceService;
        private readonly Func<ItemParameters, IItemViewModel> itemProvider;
        private readonly Func<IAddDeviceManuallyViewModel> addDeviceManuallyProvider;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly Func<UnlockDeviceViewModelParameters, IUnlockDeviceViewModel> unlockDeviceViewModelProvider;
        private readonly WizardType wizardType;
        private IDisposable filterTextChangeSubscription;
        /// <summary>
        /// Page-wide source, created lazily; cancelling it also cancels every linked per-search
        /// source made from it.
        /// </summary>
        private CancellationTokenSource mainSearchCts;
        /// <summary>
        /// Source for the latest search only, linked to mainSearchCts; it is replaced each time a
        /// new discovery starts.
        /// </summary>
        private CancellationTokenSource currentSearchCts;
        /// <summary>
        /// Set on activation and cleared in UnregisterEvents, so Dispose only tears down
        /// subscriptions that are still live.
        /// </summary>
        private bool eventsRegistered;
        /// <summary>
        /// Selection value given to items when they first become Ok; it starts from the injected
        /// setting and is updated by select-all.
        /// </summary>
        private bool autoSelect;
        private IKeyboardListener keyboardListener;
        private IDisposable keyboardEventsSubscription;

        public AddDevicesWizardPageViewModel(
            WizardType wizardType,
            IMediator mediator,
            IDiscoveryService discoveryService,
            IViewService viewService,
            IDialogDisplayer dialogDisplayer,
            INetworkCredentialsService networkCredentialsService,
            IDispatcherService dispatcherService,
            ICameraLimitTracker cameraLimitTracker,
            ICameraService cameraService,
            ICameraLimitSetting cameraLimitSetting,
            ISiteSessionService siteSessionService,
            IDeviceService deviceService,
            IAutoSelectCameras autoSelectCameras,
            Func<ItemParameters, IItemViewModel> itemProvider,
            Func<IAddDeviceManuallyViewModel> addDeviceManuallyProvider,
            Func<IKeyboardListener> keyboardListenerProvider,
            Func<UnlockDeviceViewModelParameters, IUnlockDeviceViewModel> unlockDeviceViewModelProvider) :
                base(mediator)
        {
            this.discoveryService = discoveryService;
            this.viewService = viewService;
            this.dialogDisplayer = dialogDisplayer;
            this.networkCredentialsService = networkCredentialsService;
            this.dispatcherService = dispatcherService;
            this.cameraLimitTracker = cameraLimitTracker;
            this.cameraService = cameraService;
            this.cameraLimitSetting = cameraLimitSetting;
            this.siteSessionService = siteSessionService;
            this.deviceService = deviceService;
            this.itemProvider = itemProvider;
            this.addDeviceManuallyProvider = addDeviceManuallyProvider;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.unlockDeviceViewModelProvider = unlockDeviceViewModelProvider;

            ClearFilterCommand = new RelayCommand(ExecuteClearFilter);
            OpenAddDialogCommand = new RelayCommand(OpenAddDialog);
            OpenUnlockDeviceCommand = new RelayCommand(p => ExecuteOpenUnlockDevice(p as IItemViewModel));
            SelectAllCommand = new RelayCommand(ExecuteSelectAll);
            this.wizardType = wizardType;
            // The collection takes the dispatcher service, while the view below is WPF's default
            // view over it; its filter predicate is attached only when the page is activated.
            DeviceItems = new ConcurrentObservableCollection<IItemViewModel>(dispatcherService);
            DeviceCollection = CollectionViewSource.GetDefaultView(DeviceItems);
            autoSelect = autoSelectCameras.Value;
        }

        public override string PageTitle => Resources.WizardPage_AddDevices_Title;

        public override HelpId HelpId => HelpId.AddCameras;

        public ICommand OpenUnlockDeviceCommand { get; }

        public ICommand SelectAllCommand { get; }

        public ICommand OpenAddDialogCommand { get; }

        public ICommand ClearFilterCommand { get; }

        /// <summary>
        /// List of available devices
        /// </summary>
        public ConcurrentObservableCollection<IItemViewModel> DeviceItems { get; }

        public ICollectionView DeviceCollection { get; }

        /// <summary>
        /// Gets the currently active unlock device view model.
        /// </summary>
        public IUnlockDeviceViewModel UnlockDeviceViewModel
        {
            get => Get<IUnlockDeviceViewModel>();
            private set => Set(value);
        }

        public string FilterText
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Resets the camera-limit counter to zero so the tracker no longer counts this page's
        /// selections, then disposes every listed item.
        /// </summary>
        public override void Dispose()
        {
            if (eventsRegistered)
            {
                UnregisterEvents();
            }
            cameraLimitTracker.SetCounter(0);
            foreach (IItemViewModel device in DeviceItems)
            {
                device.Dispose();
            }
            base.Dispose();
        }

        public override void OnLoaded()
        {
            // The keyboard listener is created on load rather than in the constructor, and
            // UnregisterEvents and ExecuteOpenUnlockDevice dispose what is made here.
            keyboardListener = keyboardListenerProvider();
            keyboardEventsSubscription = SubscribeToKeyboardEvents();
        }

        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            // Filter refreshes are throttled: only after the text has been still for 300 ms, and
            // has actually changed, is the view re-filtered.
            filterTextChangeSubscription = this
                                            .ToObservable(vm => vm.FilterText)
                                            .Throttle(TimeSpan.FromMilliseconds(300))
                                            .DistinctUntilChanged()
                                            .Subscribe(_ => RefreshFilter());
            StartNewDiscovery();
            DeviceCollection.Filter += FilterItems;
            eventsRegistered = true;
            // Seeds the limit counter with existing cameras plus items already selected; for
            // example, 3 unique cameras and 2 selected items give 5.
            cameraLimitTracker.SetCounter(cameraService.UniqueCameraDevices.Count + DeviceItems.Count(i => i.IsSelected));
            return Task.CompletedTask;
        }

        /// <summary>
        /// In the add-devices wizard, the page is invalid until at least one item is selected; the
        /// create-site wizard skips this check and asks for confirmation later instead.
        /// </summary>
        protected override bool OnValidate()
        {
            if (wizardType == WizardType.AddDevices)
            {
                bool anySelected = DeviceItems.Any(d => d.IsSelected);
                if (!anySelected)
                {
                    return false;
                }
            }
            return base.OnValidate();
        }

        protected override bool ShouldNavigateForward()
        {
            // The restore check comes first, so a selected device that needs a restore stops
            // navigation even when the no-selection prompt would have allowed it.
            if (!ValidateNoRestoreNeeded())
            {
                return false;
            }

            if (wizardType == WizardType.CreateSite)
            {
                var anySelected = DeviceItems.Any(d => d.IsSelected);
                if (!anySelected)
                {
                    return ConfirmProceedIfNoDevicesSelected();
                }
            }
            return true;
        }

        protected override void OnNavigateForward()
        {
            // The result list is cleared first so that navigating back and forward again does not
            // leave duplicate wizard devices.
            ConfigurationResult.WizardDevices.Clear();
            List<WizardDevice> selectedDevices = DeviceItems
                                     .Where(i => i.IsSelected)
                                     .Select(c => c.CreateWizardDevice())
                                     .ToList();
            ConfigurationResult.WizardDevices.AddRange(selectedDevices);
            UnlockDeviceViewModel = null;
            UnregisterEvents();
        }

        protected override void OnNavigateBackward()
        {
            UnlockDeviceViewModel = null;
            UnregisterEvents();
        }

        private void RefreshFilter()
        {
            // Refresh is dispatched to the UI thread because the throttled observable delivers its
            // values off that thread.
            dispatcherService.BeginDispatchOnUIThread(() => { DeviceCollection.Refresh(); });
        }

        private void UnregisterEvents()
        {
            // The filter subscription is disposed before the text is cleared, so clearing it does
            // not schedule another throttled refresh.
            filterTextChangeSubscription?.Dispose();
            StopDiscovery();
            ExecuteClearFilter();
            keyboardEventsSubscription.Dispose();
            keyboardListener.Dispose();
            eventsRegistered = false;
        }

        private bool FilterItems(object obj)
        {
            // Blank or whitespace filter text shows every entry; otherwise the match is a
            // case-insensitive substring, so "10" matches a filter string containing "1010".
            if (string.IsNullOrWhiteSpace(FilterText))
            {
                return true;
            }

            if (!(obj is IItemViewModel vm))
            {
                return false;
            }

            return vm.FilterString.Contains(FilterText, StringComparison.OrdinalIgnoreCase);
        }

        private void ExecuteClearFilter()
        {
            FilterText = string.Empty;
        }

        private void ExecuteSelectAll()
        {
            // Only addable items are counted when deciding whether to select or deselect, but the
            // loop below applies the result to every item.
            IEnumerable<IItemViewModel> selectableDevices = DeviceItems.Where(i => i.IsAddable);

            // Selection flips to "deselect all" when every addable non-camera item is selected and
            // the cameras and door stations are either all selected or already fill the limit. For
            // example, with a limit of 10, 6 existing cameras and 4 of 6 addable cameras selected,
            // 4 + 6 = 10, so everything is deselected.
            bool selectAll = selectableDevices.Where(i => i.ProductType != ProductType.Camera && i.ProductType != ProductType.DoorStation).All(i => i.IsSelected) 
                             && (selectableDevices.Where(i => i.ProductType == ProductType.Camera || i.ProductType == ProductType.DoorStation).All(i => i.IsSelected)
                                 || selectableDevices.Where(i => i.ProductType == ProductType.Camera || i.ProductType == ProductType.DoorStation).Count(i => i.IsSelected) + cameraService.UniqueCameraDevices.Count == cameraLimitSetting.Value);
            foreach (IItemViewModel device in DeviceItems)
            {
                device.IsSelected = !selectAll;
            }
            // Later items that become Ok follow the outcome: after deselecting everything they
            // arrive unselected, and after selecting they arrive selected.
            autoSelect = DeviceItems.Any((i => i.IsSelected));
        }

        /// <summary>
        /// Used as the discovery callback and by the manual add dialog. A device already in the
        /// site session is skipped; one already listed is not added twice but is contacted again.
        /// </summary>
        private void AddItem(DiscoveredDevice discoveredDevice)
        {
            if (DeviceInSession(discoveredDevice.Identifier))
            {
                return; //Device already exists in the site session, do not add.
            }

            IItemViewModel item = DeviceItems.SingleOrDefault(i => i.SerialNumber == (SerialNumber)discoveredDevice.Identifier);
            if (item is null)
            {
                ConnectionInfo connectionInfo = new ConnectionInfo(discoveredDevice.Port, ProtocolScheme.Http, discoveredDevice.Ipv4Address);
                // Discovered devices of type PritaRo keep that product type; every other
                // discovered type is listed as a camera.
                ItemParameters itemViewModelParameters = new ItemParameters(connectionInfo, (SerialNumber)discoveredDevice.Identifier, discoveredDevice.DeviceType == DeviceType.PritaRo ? ProductType.PritaRo : ProductType.Camera, discoveredDevice.Name);
                item = itemProvider(itemViewModelParameters);
                item.PropertyChanged += OnItemPropertyChanged;
                DeviceItems.Add(item);
            }

            // The contact is started without awaiting it, so AddItem returns to its caller at
            // once.
            ContactDeviceAsync(item, CancellationToken.None).FailOnFaulted();
        }

        private async Task ContactDeviceAsync(IItemViewModel itemViewModel, CancellationToken ct)
        {
            DeviceItemStatus originalStatus = itemViewModel.Status;
            await itemViewModel.ContactDeviceAsync(ct);
            // The auto-select value is applied only when an item first becomes Ok (addable, the
            // state a contact ends in); an item that was already Ok keeps the user's choice when it
            // is contacted again.
            if (originalStatus != DeviceItemStatus.Ok &&
                itemViewModel.Status == DeviceItemStatus.Ok)
            {
                dispatcherService.BeginDispatchOnUIThread(() => itemViewModel.IsSelected = autoSelect);
            }
        }

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(IItemViewModel.IsSelected) && e.PropertyName != nameof(IItemViewModel.Status))
            {
                return;
            }

            // Status changes trigger validation only when an item becomes Ok; changes to any other
            // status are ignored.
            if (e.PropertyName == nameof(IItemViewModel.Status) &&
                sender is IItemViewModel itemViewModel &&
                itemViewModel.Status != DeviceItemStatus.Ok)
            {
                return;
            }

            Validate();
            // Makes WPF re-query the CanExecute state of commands, so buttons reflect the new
            // selection straight away.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Outside a site session nothing counts as present; inside one, the identifier is
        /// compared, as a serial number, with the session's devices.
        /// </summary>
        private bool DeviceInSession(string identifier)
        {
            return siteSessionService.InSession &&
                   deviceService.GetDevices().Contains(d => d.SerialNumber == (SerialNumber)identifier);
        }

        private void ExecuteOpenUnlockDevice(IItemViewModel item)
        {
            // Only locked items (those that ask for a password, as a contact leaves them) that pass
            // the current filter are passed along, taken from the filtered view.
            IImmutableList<IItemViewModel> lockedDevices = DeviceCollection.Cast<IItemViewModel>()
                                                                           .Where(i => i.Status == DeviceItemStatus.NoPassword || i.Status == DeviceItemStatus.WrongPassword)
                                                                           .ToImmutableArray();
            // Ctrl+A is unsubscribed while the unlock view is open, so select-all cannot change
            // the list underneath it; the close callback subscribes again.
            keyboardEventsSubscription.Dispose();
            // Auto-select is passed as a function so the unlock view reads its value when called
            // rather than at the moment of opening.
            UnlockDeviceViewModel = unlockDeviceViewModelProvider(new UnlockDeviceViewModelParameters(item, lockedDevices, () =>
            {
                UnlockDeviceViewModel = null;
                keyboardEventsSubscription = SubscribeToKeyboardEvents();
            }, () => autoSelect));
        }

        /// <summary>
        /// The discovery task runs on the thread pool and is not awaited, so the UI thread never
        /// blocks on it.
        /// </summary>
        [SuppressMessage("Usage", "GenAnalysis006:Possible deadlock detected by awaiting a task on the UI thread",
            Justification = "Awaiting the returned task from discoveryService deadlocks the UI thread")]
        private void StartNewDiscovery()
        {
            // Getting a new token first cancels any search still running, so only the latest
            // search keeps feeding AddItem.
            var token = CancelAndCreateNewToken();
            Task.Run(async () =>
            {
                await discoveryService.GetDevicesAsync(AddItem, token);
            }, token).FailOnFaulted();
        }

        private CancellationToken CancelAndCreateNewToken()
        {
            lock (ctsLock)
            {
                if (mainSearchCts == null)
                {
                    mainSearchCts = new CancellationTokenSource();    
                }

                // The previous search is cancelled before the new linked source replaces it.
                // Linking to mainSearchCts lets StopDiscovery end this search too.
                currentSearchCts?.Cancel();
                currentSearchCts = CancellationTokenSource.CreateLinkedTokenSource(mainSearchCts.Token);

                return currentSearchCts.Token;
            }
        }

        private void StopDiscovery()
        {
            lock (ctsLock)
            {
                // Cancelling the main source also cancels the current linked one, so current is
                // only disposed here. Both are set to null so the next activation builds fresh
                // sources.
                mainSearchCts?.Cancel();
                mainSearchCts?.Dispose();
                mainSearchCts = null;

                currentSearchCts?.Dispose();
                currentSearchCts = null;
            }
        }

        /// <summary>
        /// Validates that no devices requires a firmware restore
        /// If a devices requires a restore it will bre removed and rediscovered
        /// </summary>
        /// <returns>true if no devices requires a restore otherwise false</returns>
        private bool ValidateNoRestoreNeeded()
        {
            // Only selected items are checked, so a device that needs a restore but is not
            // selected does not block navigation.
            var restoreDevices = DeviceItems.Where(d => d.IsSelected && d.IsRestoreNeeded).ToImmutableArray(); 

            if (!restoreDevices.Any())
            {
                return true;
            }

            // Reporting, then the dialog, then removal: the dialog receives the items before they
            // are taken out of the list.
            SendTrackData(restoreDevices, TelemetryLabel.RestoreDevice);
            dialogDisplayer.ShowRestoreDeviceDialog(restoreDevices);
            RemoveDevicesAndRediscover(restoreDevices);
            return false;
        }

        /// <summary>
        /// One telemetry event is sent per device, carrying an anonymized serial number, the model
        /// name and the firmware version.
        /// </summary>
        private static void SendTrackData(IEnumerable<IItemViewModel> restoreDevices, TelemetryLabel label)
        {
            foreach (IItemViewModel device in restoreDevices)
            {
                TrackData trackData = TrackData.Create()
                                               .AnonymizeAndAddSerialNumber(device.SerialNumber)
                                               .AddCameraModelName(device.ModelName)
                                               .AddFirmwareVersion(device.FirmwareVersion);

                Track.Event(TelemetryCategory.DeviceDiscovery, label, trackData);
            }
        }

        /// <summary>
        /// Removes the validated devices from the list and rediscovers them.
        /// </summary>
        /// <param name="validatedDevices">The devices that has been validated.</param>
        private void RemoveDevicesAndRediscover(IImmutableList<IItemViewModel> validatedDevices)
        {
            foreach (IItemViewModel device in validatedDevices)
            {
                DeviceItems.Remove(device);
                // Stored credentials for each removed device are dropped as well, and a fresh
                // discovery then starts, which can list the device again.
                networkCredentialsService.TryRemove(device.SerialNumber);
            }

            StartNewDiscovery();
        }

        private bool ConfirmProceedIfNoDevicesSelected()
        {
            // The default button is No, and only an explicit Yes returns true and lets the wizard
            // continue with no devices.
            return viewService.ShowMessageBoxWithTelemetry(this,
                                                           Resources.AddDevice_NoDevicesSelected,
                                                           Resources.AddDevice_Title,
                                                           MessageBoxButton.YesNo,
                                                           MessageBoxImage.Information,
                                                           MessageBoxResult.No,
                                                           TelemetryResources.NoDeviceSelected) == MessageBoxResult.Yes;
        }

        private void OpenAddDialog()
        {
            IAddDeviceManuallyViewModel vm = addDeviceManuallyProvider();
            bool? result = viewService.ShowDialog<AddDeviceManuallyDialog>(vm);
            // The dialog result is nullable, so a closed or cancelled dialog, giving null or
            // false, adds nothing and sends no telemetry.
            if (result == true)
            {
                // A manually entered device goes through the same session and duplicate checks as
                // a discovered one.
                AddItem(vm.Device);
                Track.Event(TelemetryCategory.Usage, TelemetryLabel.OpenAddCamerasManually);
            }
        }

        private IDisposable SubscribeToKeyboardEvents()
        {
            // Ctrl+A toggles select-all, the same action as the select-all command.
            return keyboardListener.KeyDownObservable
                                       .Where(Key.A, ModifierKeys.Control)
                                       .Subscribe(e => ExecuteSelectAll());
        }
    }
}
