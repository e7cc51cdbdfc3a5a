/*
 * Forwards folder, role and organization operations to a remote service. Each method checks its
 * required ids, builds a body object where one is needed, asks the injected request builder for
 * the request and hands it to the authorized HTTP client. The status code paired with each call is
 * OK for reads and folder updates, Created for creating folders and organizations and for adding
 * roles, and NoContent for deletions. Calls that return data name the type the body is read as;
 * the others use the untyped overload. Only the two injected collaborators are held, so no state
 * is shared between calls.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

using NorraRia.Common;
using NorraRia.Common.Net;

using static Telvonex.Core.Contracts.Parameter;

namespace NorraRia.Folders.Private
{
    /// <summary>
    /// No method is async, so a failed argument check throws at the call itself rather than through
    /// the returned task.
    /// </summary>
    internal class FoldersClient : IFoldersClient
    {
        /// <summary>
        /// Carries out every request; each method returns its task unchanged.
        /// </summary>
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        /// <summary>
        /// Supplies the path, HTTP method and serialized body for every call made here.
        /// </summary>
        private readonly IFoldersRequestBuilder requestBuilder;

        public FoldersClient(
            IConnectAuthorizedHttpClient connectAuthorizedHttpClient,
            IFoldersRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.GetFolderAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<FolderDto>> GetFolderAsync(string id, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(id);
            var request = requestBuilder.BuildGetFolderRequest(id);
            return connectAuthorizedHttpClient.SendAsync<FolderDto>(request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.GetFoldersAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<FolderDto>>> GetFoldersAsync(CancellationToken ct)
        {
            // The list call takes no arguments, so nothing is checked before the request is built.
            var request = requestBuilder.BuildGetFoldersRequest();
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<FolderDto>>(
                request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.CreateFolderAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<FolderDto>> CreateFolderAsync(
            string name,
            string organizationId,
            CancellationToken ct,
            IEnumerable<string> attributes = null)
        {
            // Requiring the organization id here means the created folder's parent reference is
            // never null on this path, although the body object itself would accept null.
            RequiresNotNullOrWhiteSpace(name);
            RequiresNotNullOrWhiteSpace(organizationId);

            // The body object turns null attributes into an empty list, so the default argument
            // still sends a list.
            var folder = new FolderToCreateDto(
                name: name,
                organizationId: organizationId,
                attributes: attributes);
            var request = requestBuilder.BuildCreateFolderRequest(folder);
            // Creation is paired with Created and yields the new folder as a FolderDto.
            return connectAuthorizedHttpClient.SendAsync<FolderDto>(request, HttpStatusCode.Created, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.UpdateFolderAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<FolderDto>> UpdateFolderAsync(
            string id,
            string name,
            string parentId,
            CancellationToken ct,
            IEnumerable<string> attributes = null)
        {
            // Unlike creation, the parent id is optional here: passing null leaves the parent
            // reference null in the body.
            RequiresNotNullOrWhiteSpace(id);
            RequiresNotNullOrWhiteSpace(name);

            var folder = new FolderToUpdateDto(
                name: name,
                parentId: parentId,
                attributes: attributes);
            var request = requestBuilder.BuildUpdateFolderRequest(id, folder);
            // Updates are paired with OK rather than Accepted and return the folder as a
            // FolderDto.
            return connectAuthorizedHttpClient.SendAsync<FolderDto>(request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.DeleteFolderAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> DeleteFolderAsync(string folderId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            var request = requestBuilder.BuildDeleteFolderRequest(folderId);
            // Deletion is paired with NoContent and uses the untyped overload, so no body type is
            // named.
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.GetRolesAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<RoleDto>>> GetRolesAsync(string folderId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            var request = requestBuilder.BuildGetRolesRequest(folderId);
            // Roles are looked up per folder here, while the predefined list below needs no
            // folder.
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<RoleDto>>(
                request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.GetPredefinedRolesAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<PredefinedRoleDto>>> GetPredefinedRolesAsync(CancellationToken ct)
        {
            var request = requestBuilder.BuildGetPredefinedRolesRequest();
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<PredefinedRoleDto>>(
                request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> AddRoleInFolderAsync(
            string folderId,
            string userId,
            string roleId,
            CancellationToken ct)
        {
            // All three ids are required: the folder id and user id go into the path, and the role
            // id goes into the body.
            RequiresNotNullOrWhiteSpace(folderId);
            RequiresNotNullOrWhiteSpace(userId);
            RequiresNotNullOrWhiteSpace(roleId);
            var request = requestBuilder.BuildAddRoleRequest(folderId, userId, new RoleToAddDto(roleId));
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Created, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> DeleteRoleInFolderAsync(
            string folderId,
            string userId,
            string roleId,
            CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(folderId);
            RequiresNotNullOrWhiteSpace(userId);
            RequiresNotNullOrWhiteSpace(roleId);
            // Removal puts all three ids in the path and sends no body, unlike the add above.
            var request = requestBuilder.BuildDeleteRoleRequest(folderId, userId, roleId);
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.GetFoldersInOrganizationAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<IReadOnlyList<FolderDto>>> GetFoldersInOrganizationAsync(
            string organizationId,
            CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(organizationId);
            var request = requestBuilder.BuildGetFoldersInOrganizationRequest(organizationId);
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<FolderDto>>(
                request, HttpStatusCode.OK, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.CreateOrganizationAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response<OrganizationDto>> CreateOrganizationAsync(string organizationName, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(organizationName);
            // The name is checked twice, here and in the body's constructor, and either check
            // rejects a blank name.
            var organization = new OrganizationToCreateDto(organizationName);
            var request = requestBuilder.BuildCreateOrganizationRequest(organization);
            // The created organization is read as an OrganizationDto, which holds its name and id.
            return connectAuthorizedHttpClient.SendAsync<OrganizationDto>(request, HttpStatusCode.Created, ct: ct);
        }

#pragma warning disable SA1642 // Constructor summary documentation must begin with standard text
        /// <inheritdoc cref="IFoldersClient.DeleteOrganizationAsync" />
#pragma warning restore SA1642 // Constructor summary documentation must begin with standard text
        public Task<Response> DeleteOrganizationAsync(string organizationId, CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(organizationId);
            var request = requestBuilder.BuildDeleteOrganizationRequest(organizationId);
            // Organization deletion is paired with NoContent, like folder deletion.
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct: ct);
        }
    }
}
