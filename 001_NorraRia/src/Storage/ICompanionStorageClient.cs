using System;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Storage
{
    /// <summary>
    /// Asks the companion storage service to refresh a device's configuration.
    /// </summary>
    public interface ICompanionStorageClient
    {
        ICompanionStorageClient WithCustomUrl(Uri uri);

        Task<Response> RefreshConfigurationAsync(string deviceId, CancellationToken ct);
    }
}
