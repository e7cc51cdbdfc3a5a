/*
 * Fetches the installers published for a named processor architecture as a read-only list.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Deployment
{
    public interface IDeploymentsClient
    {
        Task<Response<IReadOnlyList<InstallerDto>>> GetInstallersForArchitectureAsync(string architecture,
            CancellationToken ct);
    }
}
