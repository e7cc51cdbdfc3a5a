/*
 * Checks asynchronously whether the event service can be reached.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Event
{
    public interface IEventServiceConnectivityChecker
    {
        Task<bool> HasConnectionAsync(CancellationToken ct);
    }
}
