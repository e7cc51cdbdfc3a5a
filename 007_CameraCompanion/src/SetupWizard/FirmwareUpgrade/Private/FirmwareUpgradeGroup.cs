/*
 * Immutable description of one firmware upgrade round: the devices to upgrade, all connected
 * devices, and an optional power provider device.
 */
using System.Collections.Immutable;
using Telvonex.Core.Text;
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    internal sealed class FirmwareUpgradeGroup
    {
        private readonly WizardDevice powerProviderDevice;

        public FirmwareUpgradeGroup(IImmutableList<WizardDevice> connectedDevicesToUpgrade, IImmutableList<WizardDevice> allConnectedDevices, WizardDevice powerProviderDevice = null)
        {
            this.powerProviderDevice = powerProviderDevice;
            ConnectedDevicesToUpgrade = connectedDevicesToUpgrade;
            AllConnectedDevices = allConnectedDevices;
        }

        public IImmutableList<WizardDevice> ConnectedDevicesToUpgrade { get; }

        public IImmutableList<WizardDevice> AllConnectedDevices { get; }

        /// <summary>
        /// Returns false and a null device when the group was built without a power provider.
        /// </summary>
        public bool TryGetPowerProviderDevice(out WizardDevice device)
        {
            device = powerProviderDevice;

            return device != null;
        }

        public override string ToString()
        {
            // Meant for logging; a missing power provider prints an empty serial number.
            return Txt.I($"Power Provider Device: {powerProviderDevice?.SerialNumber}. Devices: {string.Join(", ", ConnectedDevicesToUpgrade)}");
        }
    }
}
