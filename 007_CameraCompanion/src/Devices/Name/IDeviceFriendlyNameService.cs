/*
 * Tries to update a device's name by serial number, reporting success as a boolean; cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Name
{
    internal interface IDeviceFriendlyNameService
    {
        Task<bool> TryUpdateAsync(SerialNumber serialNumber, string newName, CancellationToken ct);
    }
}
