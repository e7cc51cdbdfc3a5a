/*
 * Contract of the folder client. Folders are read, created in an organization, renamed or moved
 * under a parent, and deleted. Users gain and lose roles in a folder one user and role pair at a
 * time. Organizations are created, deleted and listed for their folders. Reads return their data
 * in Response<T>, while deletions and role changes return a plain Response.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Folders
{
    /// <summary>
    /// Folders (sites), their roles, and organizations of the cloud service.
    /// </summary>
    public interface IFoldersClient
    {
        Task<Response<FolderDto>> GetFolderAsync(string id, CancellationToken ct);

        Task<Response<IReadOnlyList<FolderDto>>> GetFoldersAsync(CancellationToken ct);

        /// <summary>
        /// The attributes list is optional and is null when the caller leaves it out.
        /// </summary>
        Task<Response<FolderDto>> CreateFolderAsync(string name, string organizationId, CancellationToken ct, IEnumerable<string> attributes = null);

        Task<Response<FolderDto>> UpdateFolderAsync(string id, string name, string parentId, CancellationToken ct, IEnumerable<string> attributes = null);

        Task<Response> DeleteFolderAsync(string folderId, CancellationToken ct);

        Task<Response<IReadOnlyList<RoleDto>>> GetRolesAsync(string folderId, CancellationToken ct);

        Task<Response<IReadOnlyList<PredefinedRoleDto>>> GetPredefinedRolesAsync(CancellationToken ct);

        Task<Response> AddRoleInFolderAsync(string folderId, string userId, string roleId, CancellationToken ct);

        /// <summary>
        /// Takes the same three ids as AddRoleInFolderAsync and undoes one assignment.
        /// </summary>
        Task<Response> DeleteRoleInFolderAsync(string folderId, string userId, string roleId, CancellationToken ct);

        Task<Response<IReadOnlyList<FolderDto>>> GetFoldersInOrganizationAsync(string organizationId, CancellationToken ct);

        Task<Response<OrganizationDto>> CreateOrganizationAsync(string organizationName, CancellationToken ct);

        Task<Response> DeleteOrganizationAsync(string organizationId, CancellationToken ct);
    }
}
