/*
 * Updates the quota on an NVR device, returning a success flag; cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage
{
    public interface INvrQuotaService
    {
        Task<bool> UpdateQuotaAsync(Device nvr, CancellationToken ct);
    }
}
