/*
 * Tracks installation status per Guid. Tracking begins with the installation's immutable device
 * list and a cancellation token, status view models are read by that id, and the tracker is
 * removed by it.
 */
using System;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices;
using CameraCompanion.SetupWizard;
using System.Runtime.InteropServices;
using System.Collections.Immutable;
using CameraCompanion.SetupWizard.Finish.ViewModel.Status;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Installation
{
    interface IInstallationStatusService
    {
        void BeginTrackStatusForInstallation(Guid installationId, IImmutableList<WizardDevice> devices, CancellationToken ct);
        void RemoveInstallationTracker(Guid installationId);
        IImmutableList<DeviceInstallStatusViewModel> GetDeviceStatuses(Guid installationId);
    }
}
