using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade
{
    /// <summary>
    /// Acts only on devicesToUpgrade, which may move a device's firmware up or down; allDevices is
    /// passed alongside.
    /// </summary>
    public interface IWizardFirmwareUpgradeService
    {
        /// <summary>
        /// Firmware upgrades, downgrades, or ignores unchanged devices.
        /// </summary>
        /// <param name="allDevices">The list of all devices.</param>
        /// <param name="devicesToUpgrade">The list of all devices that needs an upgrade.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns>An asynchronous task.</returns>
        Task FirmwareUpgradeDevicesAsync(IImmutableList<WizardDevice> allDevices, IImmutableList<WizardDevice> devicesToUpgrade, CancellationToken ct);
    }
}
