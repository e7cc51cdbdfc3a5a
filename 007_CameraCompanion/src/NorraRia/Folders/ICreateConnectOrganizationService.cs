/*
 * Creates an organization with the given name and returns a ServiceResponse carrying a string,
 * cancellable through the token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;

namespace CameraCompanion.NorraRia.Folders
{
    /// <summary>
    /// Implemented by CreateConnectOrganizationService.
    /// </summary>
    internal interface ICreateConnectOrganizationService
    {
        Task<ServiceResponse<string>> CreateOrganizationAsync(string name, CancellationToken ct);
    }
}
