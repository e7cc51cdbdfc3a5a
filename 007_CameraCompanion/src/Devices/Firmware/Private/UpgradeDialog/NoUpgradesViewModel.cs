/*
 * Placeholder upgrade content that never allows an upgrade, and whose upgrade call finishes at
 * once.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using Telvonex.UI.Mvvm;
    using System.Threading.Tasks;

    internal class NoUpgradesViewModel : ViewModelBase, IUpgradeContentViewModel
    {
        public bool CanUpgrade => false;

        public Task UpgradeDevicesAsync() => Task.CompletedTask;
    }
}
