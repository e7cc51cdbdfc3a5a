/*
 * Contract for starting access token refresh work asynchronously under a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.CloudBridge.Configuration
{
    public interface IAccessTokenRefresher
    {
        Task StartAsync(CancellationToken ct);
    }
}
