using System.Collections.Immutable;
using System.Threading;
using CameraCompanion.SetupWizard.Finish.ViewModel.Status;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    /// <summary>
    /// Installation results.
    /// </summary>
    internal interface IResultsViewModel
    {
        /// <summary>
        /// Sets the results.
        /// </summary>
        /// <param name="deviceStatuses">The device statuses.</param>
        /// <param name="c">Cancellation Token.</param>
        void SetResults(IImmutableList<DeviceInstallStatusViewModel> deviceStatuses, CancellationToken c);
    }
}
