/*
 * Holds the per-device results shown when an installation ends with problems. SetResults replaces
 * the device list and derives whether any device succeeded or failed. It then starts a
 * connectivity check for each device that does not skip one, and each check writes its outcome to
 * that device's Connected flag when it finishes.
 */
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.SetupWizard.Finish.ViewModel.Status;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal sealed class ResultsViewModel : ViewModelBase, IResultsViewModel
    {
        private readonly IConnectivityService connectivityService;

        public ResultsViewModel(IConnectivityService connectivityService)
        {
            this.connectivityService = connectivityService;
        }

        public ObservableCollection<DeviceInstallStatusViewModel> DeviceStatuses { get => Get<ObservableCollection<DeviceInstallStatusViewModel>>(); private set => Set(value); }

        public bool HasSuccessfulInstallations { get => Get<bool>(); private set => Set(value); }

        public bool HasFailedInstallations { get => Get<bool>(); private set => Set(value); }

        public void SetResults(IImmutableList<DeviceInstallStatusViewModel> deviceStatuses, CancellationToken ct)
        {
            DeviceStatuses = new ObservableCollection<DeviceInstallStatusViewModel>(deviceStatuses);
            // For example, with two devices where one is Failed, both flags are true; HasError
            // alone does not count as failure here.
            HasSuccessfulInstallations = DeviceStatuses.Any(s => !s.Failed);
            HasFailedInstallations = DeviceStatuses.Any(s => s.Failed);

            foreach (var status in DeviceStatuses.Where(status => !status.SkipConnectionStatus))
            {
                // The checks are not awaited, so SetResults returns before any of them finishes;
                // skipped devices keep their default Connected value.
                CheckConnectivityAsync(status, ct).FailOnFaulted();
            }
        }

        private async Task CheckConnectivityAsync(DeviceInstallStatusViewModel status, CancellationToken ct)
        {
            try
            {
                var connectivity = await connectivityService.CheckConnectivityAsync(status.ProductType, new Device(status.SerialNumber), ct);
                // Any result other than Ok counts as disconnected. A VapixException is logged and
                // also marks the device disconnected, while any other exception leaves the task
                // faulted.
                status.Connected = connectivity == ConnectivityResult.Ok;
            }
            catch (VapixException ex)
            {
                Log.Warn($"Error when checking connectivity for {status.SerialNumber}. {ex}");
                status.Connected = false;
            }            
        }
    }
}
