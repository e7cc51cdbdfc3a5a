/*
 * Creates an organization through the folders client wrapper and reduces the result to the new
 * organization's id, wrapped in a ServiceResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.NorraRia.Folders.Private
{
    internal class CreateConnectOrganizationService : ICreateConnectOrganizationService
    {
        private readonly IFoldersClientWrapper foldersClientWrapper;

        public CreateConnectOrganizationService(IFoldersClientWrapper foldersClientWrapper)
        {
            this.foldersClientWrapper = foldersClientWrapper;
        }

        public async Task<ServiceResponse<string>> CreateOrganizationAsync(string name, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            var response = await foldersClientWrapper.CreateOrganizationAsync(name, ct);
            // A null response from the wrapper becomes the shared failed response; otherwise only
            // the new organization's Id is returned.
            return response == null ? ServiceResponse<string>.FailedResponse : new ServiceResponse<string>(response.Id);
        }
    }
}
