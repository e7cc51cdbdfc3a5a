/*
 * Contract of the user client: read the current user and contacts, list a folder's collaborators,
 * invite someone by email into a folder with a list of role ids, and remove a user from an
 * organization. Only the removal returns no data.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Users
{
    /// <summary>
    /// Users of the cloud service: the current user, contacts, and access to folders.
    /// </summary>
    public interface IUsersClient
    {
        Task<Response<IReadOnlyList<UserResponseDto>>> GetContactsAsync(CancellationToken ct);

        Task<Response<IReadOnlyList<CollaboratorResponseDto>>> GetUsersWithAccessToFolderAsync(string folderId, CancellationToken ct);

        Task<Response<UserResponseDto>> InviteUserAsync(string folderId, string email, IReadOnlyList<string> roleIds, CancellationToken ct);

        Task<Response<UserResponseDto>> GetCurrentUserAsync(CancellationToken ct);

        Task<Response> RemoveUserFromOrganizationAsync(string organizationId, string userId, CancellationToken ct);
    }
}
