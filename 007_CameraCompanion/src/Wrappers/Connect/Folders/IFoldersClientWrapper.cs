/*
 * Wraps folder, role and organization calls. Result shapes differ per method: the folder list
 * calls return ServiceResponse, and single-folder reads and writes return a Folder. Role and
 * predefined-role reads return a tuple with a network-error flag, organization creation returns an
 * Organization, and removals and role changes return a bool.
 */
namespace CameraCompanion.Wrappers.Connect.Folders
{
    using CameraCompanion.NorraRia.Folders;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Sites.Access.User;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IFoldersClientWrapper
    {
        string CompanionAttribute { get; }
        Task<ServiceResponse<IReadOnlyList<Folder>>> GetAllFoldersAsync(CancellationToken ct);
        Task<Folder> GetFolderAsync(string folderId, CancellationToken ct);
        Task<Folder> CreateFolderAsync(string name, string organization, CancellationToken ct);
        Task<Folder> UpdateFolderAsync(string id, string name, string parentId, CancellationToken ct);
        Task<bool> RemoveFolderAsync(string id, CancellationToken ct);
        /// <summary>
        /// The hasNetworkError flag tells a failed call apart from an empty role list.
        /// </summary>
        Task<(bool hasNetworkError, IReadOnlyList<UserAccessLevel> userAccessLevels)> GetRolesInFolderAsync(string folderId, CancellationToken ct);
        /// <summary>
        /// Predefined roles come back with the network error flag in the same way.
        /// </summary>
        Task<(bool hasNetworkError, IReadOnlyList<global::NorraRia.Folders.PredefinedRoleDto> predefinedRoles)> GetPredefinedRolesAsync(CancellationToken ct);
        /// <summary>
        /// AddRoleInFolderAsync and DeleteRoleInFolderAsync take the same folder id, user id and
        /// UserAccessLevel arguments, and both return a bool.
        /// </summary>
        Task<bool> AddRoleInFolderAsync(string folderId, string userId, UserAccessLevel role, CancellationToken ct);
        Task<bool> DeleteRoleInFolderAsync(string folderId, string userId, UserAccessLevel role, CancellationToken ct);
        /// <summary>
        /// The folders of one organization come as an immutable list inside ServiceResponse, unlike
        /// the read-only list from GetAllFoldersAsync.
        /// </summary>
        Task<ServiceResponse<IImmutableList<Folder>>> GetFoldersInOrganizationAsync(string organizationId, CancellationToken ct);
        Task<Organization> CreateOrganizationAsync(string organizationName, CancellationToken ct);
        Task<bool> DeleteOrganizationAsync(string organizationId, CancellationToken ct);
    }
}
