/*
 * Device cache lifecycle keyed only by serial number. Initialize is synchronous, RefreshAsync can
 * be cancelled through ct, and RemoveAsync takes no token.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Configuration.Caching.Private
{
    /// <summary>
    /// Implemented by DeviceCacheService.
    /// </summary>
    internal interface IDeviceCacheService
    {
        Task RefreshAsync(SerialNumber serialNumber, CancellationToken ct);

        void Initialize(SerialNumber serialNumber);

        Task RemoveAsync(SerialNumber serialNumber);
    }
}
