/*
 * Shows the per-device install statuses of one installation as an observable collection. The
 * collection is filled once at construction from the status service for the given installation id,
 * and nothing in this class refreshes it afterwards.
 */
using Telvonex.UI.Mvvm;
using System;
using System.Collections.ObjectModel;
using CameraCompanion.Installation;
using CameraCompanion.SetupWizard.Finish.ViewModel.Status;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal sealed class InstallationStatusViewModel : ViewModelBase, IInstallationStatusViewModel
    {
        public InstallationStatusViewModel(Guid installationId, IInstallationStatusService installationStatusService)
        {
            // The collection constructor copies the returned statuses. Later changes on the
            // service side do not reach this collection.
            DeviceStatuses = new ObservableCollection<DeviceInstallStatusViewModel>(installationStatusService.GetDeviceStatuses(installationId));
        }

        public ObservableCollection<DeviceInstallStatusViewModel> DeviceStatuses
        {
            get => Get<ObservableCollection<DeviceInstallStatusViewModel>>(nameof(DeviceStatuses));
            private set => Set(value, nameof(DeviceStatuses));
        }
    }
}
