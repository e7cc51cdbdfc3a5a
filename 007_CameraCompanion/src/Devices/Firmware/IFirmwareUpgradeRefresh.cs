using System.Threading.Tasks;

namespace CameraCompanion.Devices.Firmware
{
    /// <summary>
    /// Implemented by FirmwareUpgradeInfoService.
    /// </summary>
    internal interface IFirmwareUpgradeRefresh
    {
        Task RefreshAsync();
    }
}
