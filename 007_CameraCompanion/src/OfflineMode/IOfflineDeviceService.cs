using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.OfflineMode
{
    /// <summary>
    /// Service deals with devices in the offline state.
    /// </summary>
    public interface IOfflineDeviceService
    {
        /// <summary>
        /// Returns whether the offline device was removed.
        /// </summary>
        Task<bool> RemoveAsync(SerialNumber serialNumber, CancellationToken ct);
    }
}
