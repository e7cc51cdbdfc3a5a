/*
 * Runs one long-poll round against the cloud bridge and reports the outcome as a boolean.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.CloudBridge.Configuration
{
    internal interface ICloudBridgeLongPollingClient
    {
        Task<bool> PollAsync(CancellationToken ct);
    }
}
