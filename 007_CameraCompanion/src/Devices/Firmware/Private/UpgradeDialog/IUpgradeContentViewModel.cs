/*
 * View model for upgrade content, exposing a CanUpgrade flag and an asynchronous call that
 * upgrades devices.
 */
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal interface IUpgradeContentViewModel : IViewModelBase
    {
        bool CanUpgrade { get; }

        Task UpgradeDevicesAsync();
    }
}
