using System.Net.Http;
using NorraRia.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorraRia.Deployment
{
    /// <summary>
    /// Reads installer information from the deployment service, one architecture per call.
    /// </summary>
    public interface IDeploymentsClient
    {
        /// <summary>
        /// Calls the deployment service to get information about installers for specified architecture.
        /// </summary>
        /// <param name="architecture">Architecture to filter.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>List of InstallerDto objects.</returns>
        Task<Response<IReadOnlyList<InstallerDto>>> GetInstallersForArchitectureAsync(string architecture, System.Threading.CancellationToken cancellationToken);
    }
}
