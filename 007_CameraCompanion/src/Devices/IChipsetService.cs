/*
 * Asynchronous chipset queries for a device by serial number: its architecture, or a single yes/no
 * architecture check.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices.Chipset;
using Common;

namespace CameraCompanion.Devices
{
    internal interface IChipsetService
    {
        Task<Architecture> GetChipsetAsync(SerialNumber serialNumber);

        Task<bool> IsChipsetArmV5TejlAsync(SerialNumber serialNumber);
    }
}
