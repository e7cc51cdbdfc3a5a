/*
 * A cache plugin keyed by device serial number: it can be initialized, refreshed with
 * cancellation, removed per device and cleared.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Configuration.Caching
{
    internal interface IDeviceCachePlugin
    {
        void Initialize(SerialNumber serialNumber);

        Task RefreshAsync(SerialNumber serial, CancellationToken ct);

        Task RemoveAsync(SerialNumber serial);

        void Clear();
    }
}
