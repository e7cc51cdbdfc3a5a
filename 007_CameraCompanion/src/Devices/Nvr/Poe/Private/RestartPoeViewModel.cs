/*
 * Backs the PoE restart view for one device, identified by its serial number. The constructor
 * wires up the command and subscribes to changes in whether commands can run; for a recorder
 * product it also marks PoE restart as supported and seeds port 1. When the view loads,
 * UpdatePortsAsync reads capabilities and directly connected devices from two caches, then adds or
 * refreshes one row per supported port. Running RestartPoeCommand with a uint port asks the user
 * to confirm and then calls the restart service. Dispose ends the subscription.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Common.UI.Commands;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Name;
using Common;
using Common.Telemetering;
using CameraCompanion.Properties;
using CommandPredicates = CameraCompanion.Common.UI.Commands.CommandPredicates;

namespace CameraCompanion.Devices.Nvr.Poe.Private
{
    internal class RestartPoeViewModel : ViewModelBase, IRestartPoeViewModel, IDisposable
    {
        private readonly SerialNumber serialNumber;
        private readonly IRestartPoeService restartPoeService;
        private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
        private readonly INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache;
        private readonly INameService nameService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly bool isRecorder;
        /// <summary>
        /// Kept so Dispose can end the CanExecuteChanged subscription; it is set to null
        /// afterwards, so a second Dispose does nothing.
        /// </summary>
        private IDisposable canExecuteChangedSubscription;

        public RestartPoeViewModel(RestartPoeViewModelParameters parameters, IRestartPoeService restartPoeService, INvrCapabilitiesCache nvrCapabilitiesCache, IDeviceCommandService deviceCommandService, INvrDirectlyConnectedDevicesCache nvrDirectlyConnectedDevicesCache, INameService nameService, IViewService viewService, IDispatcherService dispatcherService)
        {
            this.restartPoeService = restartPoeService;
            this.nvrCapabilitiesCache = nvrCapabilitiesCache;
            this.nvrDirectlyConnectedDevicesCache = nvrDirectlyConnectedDevicesCache;
            this.nameService = nameService;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            serialNumber = parameters.SerialNumber;
            RestartPoeCommand = new RelayCommandAsync(RestartPoeAsync);
            Ports = new ConcurrentObservableCollection<IPoePortViewModel>(dispatcherService);

            deviceCommandService.RegisterDevicePredicate(CommandPredicates.DeviceIsConfigurable);
            // Each bool published by CanExecuteChanged goes to HandleCanExecuteChanged, which sets
            // CanRestart.
            canExecuteChangedSubscription = deviceCommandService.CanExecuteChanged.Subscribe(HandleCanExecuteChanged);

            // Only this product type turns PoE restart on; every other type leaves
            // IsPoeRestartSupported false, so UpdatePortsAsync does nothing and CanRestart stays
            // false.
            isRecorder = parameters.ProductType == ProductInfo.ProductType.PritaRo;

            if (isRecorder)
            {
                IsPoeRestartSupported = true;
                // Seeds port 1 with no device names, so a row exists before OnLoadedAsync loads
                // data. UpdatePortsAsync later finds this row by its port number and refreshes it
                // instead of adding a duplicate.
                Ports.Add(new PoePortViewModel(1, ImmutableArray<string>.Empty));
            }
        }

        public bool CanRestart
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsPoeRestartSupported
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public IConcurrentObservableCollection<IPoePortViewModel> Ports { get; }

        public global::System.Windows.Input.ICommand RestartPoeCommand { get; }

        public void Dispose()
        {
            canExecuteChangedSubscription?.Dispose();
            canExecuteChangedSubscription = null;
        }

        public override async Task OnLoadedAsync()
        {
            await UpdatePortsAsync();
        }

        private void HandleCanExecuteChanged(bool canExecute)
        {
            // Even when canExecute is true, CanRestart stays false on devices that are not
            // recorders.
            CanRestart = isRecorder && canExecute;
        }

        private async Task UpdatePortsAsync()
        {
            if (IsPoeRestartSupported)
            {
                var nvrCapabilitiesInfoTask = nvrCapabilitiesCache.TryGetAsync(serialNumber);
                var nvrConnectedDevicesTask = nvrDirectlyConnectedDevicesCache.GetAsync(serialNumber);
                
                // Both cache reads run at the same time; the awaits below only unwrap tasks that
                // have already finished.
                await Task.WhenAll(nvrCapabilitiesInfoTask, nvrConnectedDevicesTask);

                var nvrCapabilities = await nvrCapabilitiesInfoTask;
                var directlyConnectedDevices = await nvrConnectedDevicesTask;
                
                // If either lookup yields null, the existing rows, including the seeded port 1,
                // are left unchanged.
                if (nvrCapabilities == null || directlyConnectedDevices == null)
                {
                    Log.Warn($"Unable to retrieve information from cache for {serialNumber}.");
                    return;
                }

                // Zero reported ports removes every row, including the seeded port 1.
                if (nvrCapabilities.MaxDevices == 0)
                {
                    Ports.Clear();
                }
                else
                {
                    // Ports are numbered from 1 to MaxDevices inclusive. Example: with MaxDevices
                    // 4 and one device on port 2, the seeded row 1 is refreshed with no names, row
                    // 2 is added with that device's name or serial number, and rows 3 and 4 are
                    // added with empty lists.
                    for (uint i = 1; i <= nvrCapabilities.MaxDevices; i++)
                    {
                        var deviceNames = directlyConnectedDevices
                            .Where(c => c.Port == i)
                            .Select(d => nameService.GetNameOrSerialNumber(d.Device.SerialNumber))
                            .ToImmutableArray();

                        var viewModel = Ports.SingleOrDefault(x => x.PortNumber == i);
                        if (viewModel == null)
                        {
                            Ports.Add(new PoePortViewModel(i, deviceNames));
                        }
                        else
                        {
                            // An existing row is changed through the dispatcher so its
                            // PortDescription update runs on the UI thread, in line with the
                            // collection built on dispatcherService.
                            await dispatcherService.DispatchOnUIThreadAsync(() => viewModel.UpdateDeviceNames(deviceNames));
                        }
                    }
                }
            }
        }

        private async Task RestartPoeAsync(object portNumber)
        {
            // The command parameter must be a boxed uint; any other value, including an int or
            // null, makes the command do nothing.
            if (portNumber is uint port)
            {
                if (ConfirmRestartDevice())
                {
                    Log.Info($"ControlEvent - Restart PoE");
                    // Runs only after the user answers Yes, and passes a default cancellation
                    // token to the restart.
                    await restartPoeService.RestartPoeAsync(serialNumber, port, default);
                }
            }
        }
        private bool ConfirmRestartDevice()
        {
            var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.DeviceInaccessiblePoe, Resources.PoeRestart_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, TelemetryResources.Devices);
            // Only Yes lets the restart go ahead; No returns false.
            return result == MessageBoxResult.Yes;
        }
    }
}
