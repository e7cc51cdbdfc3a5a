/*
 * Renames a device found by serial number, returning a success flag; the call is cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Name
{
    internal interface IRenameDeviceService
    {
        Task<bool> RenameAsync(SerialNumber serialNumber, string newName, CancellationToken ct);
    }
}
