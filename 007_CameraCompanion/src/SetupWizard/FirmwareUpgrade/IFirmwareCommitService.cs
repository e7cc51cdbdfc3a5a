using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade
{
    /// <summary>
    /// Commits the device to the firmware it is running now, and returns false on failure.
    /// </summary>
    internal interface IFirmwareCommitService
    {
        /// <summary>
        /// Commits the device to the current firmware.
        /// </summary>
        /// <param name="device">The device to commit the firmware on.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>True if successful. Otherwise false.</returns>
        Task<bool> CommitCurrentFirmwareAsync(WizardDevice device, CancellationToken ct);
    }
}
