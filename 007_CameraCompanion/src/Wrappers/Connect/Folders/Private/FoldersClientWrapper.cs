/*
 * Adapts a folders client for the rest of the app. Most methods check their string arguments, make
 * one client call, and use IsError on the response to choose between a converted result and a
 * failure value: null, false, a failed ServiceResponse, or a true network-error flag. Folder and
 * organization DTOs are converted through FolderDtoConverter and OrganizationDtoConverter. User
 * roles travel as UserAccessLevel values, which RoleIdConverter maps to and from role IDs. Folders
 * created or updated here carry two attributes, and listing all folders keeps only those tagged
 * with the companion attribute.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Net;
using NorraRia.Folders;
using Telvonex.Core.Contracts;
using CameraCompanion.NorraRia.Folders;
using CameraCompanion.Common.Service;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Private;
using Common.Extensions;

namespace CameraCompanion.Wrappers.Connect.Folders.Private
{
    internal class FoldersClientWrapper : IFoldersClientWrapper
    {
        private readonly IFoldersClient foldersClient;
        /// <summary>
        /// Attribute list sent with every folder created or updated through this wrapper. It is
        /// built once in the constructor from the companion and site attributes.
        /// </summary>
        private readonly IEnumerable<string> folderAttributes;

        public FoldersClientWrapper(IFoldersClient foldersClient)
        {
            this.foldersClient = foldersClient;
            folderAttributes = new List<string> { CompanionAttribute, SiteAttribute };
        }

        private const string SiteAttribute = "site";
        /// <summary>
        /// Attribute that marks folders belonging to this app. It is attached on create and update
        /// and is also used as the filter in GetAllFoldersAsync.
        /// </summary>
        public string CompanionAttribute => "ObbeVia";

        /// <summary>
        /// Keeps only folders whose Attributes contain the companion attribute, compared ignoring
        /// case, so a folder tagged in different casing still matches. A failed call yields
        /// FailedResponse rather than an empty list, which lets callers tell an error apart from
        /// having no folders.
        /// </summary>
        public async Task<ServiceResponse<IReadOnlyList<Folder>>> GetAllFoldersAsync(CancellationToken ct)
        {
            var folderResponse = await foldersClient.GetFoldersAsync(ct);
            if (folderResponse.IsError(nameof(GetAllFoldersAsync)))
            {
                return ServiceResponse<IReadOnlyList<Folder>>.FailedResponse;
            }

            var filteredFolders = folderResponse.Data.Where(d =>
                d.Attributes.Contains(CompanionAttribute, StringComparer.InvariantCultureIgnoreCase));
            return new ServiceResponse<IReadOnlyList<Folder>>(
                filteredFolders.Select(FolderDtoConverter.ConvertFolder).ToReadOnlyList());
        }

        /// <summary>
        /// Returns null whenever the client reports an error, so callers must treat null as a
        /// failed lookup.
        /// </summary>
        public async Task<Folder> GetFolderAsync(string folderId, CancellationToken ct)
        {
            // The argument guards run before any request is sent.
            Parameter.RequiresNotNullOrWhiteSpace(folderId);

            var folderResponse = await foldersClient.GetFolderAsync(folderId, ct);
            return folderResponse.IsError(nameof(GetFolderAsync)) ? null : FolderDtoConverter.ConvertFolder(folderResponse.Data);
        }

        /// <summary>
        /// Sends the companion and site attributes with the new folder, so GetAllFoldersAsync can
        /// match it as long as the service returns those attributes. Returns null if creation
        /// fails.
        /// </summary>
        public async Task<Folder> CreateFolderAsync(string name, string organizationId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name);
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);

            var folderResponse = await foldersClient.CreateFolderAsync(name, organizationId, ct, folderAttributes);
            return folderResponse.IsError(nameof(CreateFolderAsync)) ? null : FolderDtoConverter.ConvertFolder(folderResponse.Data);
        }

        /// <summary>
        /// Only id and name are checked, and parentId is passed on as given. The same two
        /// attributes are sent with the update as with creation.
        /// </summary>
        public async Task<Folder> UpdateFolderAsync(string id, string name, string parentId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            var folderResponse = await foldersClient.UpdateFolderAsync(id, name, parentId, ct, folderAttributes);
            return folderResponse.IsError(nameof(UpdateFolderAsync)) ? null : FolderDtoConverter.ConvertFolder(folderResponse.Data);
        }

        /// <summary>
        /// Unlike the other calls, IsError also receives ResponseStatus.MethodNotAllowed, so that
        /// status takes part in deciding whether this delete counts as failed. Returns true when
        /// the delete is not reported as an error.
        /// </summary>
        public async Task<bool> RemoveFolderAsync(string id, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);

            var folderResponse = await foldersClient.DeleteFolderAsync(id, ct);
            return !folderResponse.IsError(ResponseStatus.MethodNotAllowed, nameof(RemoveFolderAsync));
        }

        /// <summary>
        /// When the request fails, the flag is true and the list is null, so callers must check the
        /// flag before using the list. On success every role except one fixed ID is converted to a
        /// UserAccessLevel.
        /// </summary>
        public async Task<(bool hasNetworkError, IReadOnlyList<UserAccessLevel> userAccessLevels)> GetRolesInFolderAsync(string folderId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);

            var rolesResponse = await foldersClient.GetRolesAsync(folderId, ct);
            if (rolesResponse.IsError(nameof(GetRolesInFolderAsync)))
            {
                return (true, null);
            }

            // The fixed ID is excluded with an exact, case-sensitive string comparison before the
            // remaining IDs are converted.
            var roles = rolesResponse.Data.Where(r => r.Id != "de9ead69-0abf-4185-9b63-f8f263736151").Select(r => r.Id);
            return (false, roles.Select(RoleIdConverter.ToUserAccessLevel).ToReadOnlyList());
        }

        /// <summary>
        /// Returns the predefined role DTOs without converting them. On error the flag is true and
        /// the list is null.
        /// </summary>
        public async Task<(bool hasNetworkError, IReadOnlyList<PredefinedRoleDto> predefinedRoles)> GetPredefinedRolesAsync(CancellationToken ct)
        {
            var rolesResponse = await foldersClient.GetPredefinedRolesAsync(ct);
            return rolesResponse.IsError(nameof(GetPredefinedRolesAsync)) ? (true, null) : (false, rolesResponse.Data);
        }

        /// <summary>
        /// Adds a user to a site.
        /// </summary>
        /// <param name="folderId">The ID of the folder to add the user to.</param>
        /// <param name="userId">The ID of the user to add.</param>
        /// <param name="role">The role for the user to assume in the given folder.</param>
        /// <returns>True when the user has been added to the site; otherwise false.</returns>
        public async Task<bool> AddRoleInFolderAsync(string folderId, string userId, UserAccessLevel role, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);
            Parameter.RequiresNotNullOrWhiteSpace(userId);
            // Unknown has no role ID to send, so the request is never made and the call reports
            // failure.
            if (role == UserAccessLevel.Unknown)
            {
                return false;
            }

            // Unknown was rejected above, so only levels that have a role ID reach the converter.
            var roleId = RoleIdConverter.ToRoleId(role);
            var roleResponse = await foldersClient.AddRoleInFolderAsync(folderId, userId, roleId, ct);
            return !roleResponse.IsError(nameof(AddRoleInFolderAsync));
        }

        /// <summary>
        /// Deletes a user to a site.
        /// </summary>
        /// <param name="folderId">The ID of the folder to delete the user from.</param>
        /// <param name="userId">The ID of the user to delete.</param>
        /// <param name="role">The role to be deleted from the folder.</param>
        /// <returns>True when the user has been deleted to the site; otherwise false.</returns>
        public async Task<bool> DeleteRoleInFolderAsync(string folderId, string userId, UserAccessLevel role, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);
            Parameter.RequiresNotNullOrWhiteSpace(userId);
            // As when adding, Unknown is rejected before any request is made.
            if (role == UserAccessLevel.Unknown)
            {
                return false;
            }

            var roleId = RoleIdConverter.ToRoleId(role);
            var roleResponse = await foldersClient.DeleteRoleInFolderAsync(folderId, userId, roleId, ct);
            return !roleResponse.IsError(nameof(DeleteRoleInFolderAsync));
        }

        /// <summary>
        /// Unlike GetAllFoldersAsync, this does no attribute filtering, so every folder of the
        /// organization is returned as an immutable array. On error it returns FailedResponse.
        /// </summary>
        public async Task<ServiceResponse<IImmutableList<Folder>>> GetFoldersInOrganizationAsync(string organizationId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);

            var folderResponse = await foldersClient.GetFoldersInOrganizationAsync(organizationId, ct);
            if (folderResponse.IsError(nameof(GetFoldersInOrganizationAsync)))
            {
                return ServiceResponse<IImmutableList<Folder>>.FailedResponse;
            }

            var folders = folderResponse.Data.Select(FolderDtoConverter.ConvertFolder).ToImmutableArray();
            return new ServiceResponse<IImmutableList<Folder>>(folders);
        }

        /// <summary>
        /// Returns the converted new organization, or null when creation fails.
        /// </summary>
        public async Task<Organization> CreateOrganizationAsync(string organizationName, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(organizationName);

            var organizationResponse = await foldersClient.CreateOrganizationAsync(organizationName, ct);
            return organizationResponse.IsError(nameof(CreateOrganizationAsync)) ? null : OrganizationDtoConverter.ConvertOrganization(organizationResponse.Data);
        }

        /// <summary>
        /// Returns true when the delete is not reported as an error. No extra status is passed to
        /// IsError here, unlike RemoveFolderAsync.
        /// </summary>
        public async Task<bool> DeleteOrganizationAsync(string organizationId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);

            var organizationResponse = await foldersClient.DeleteOrganizationAsync(organizationId, ct);
            return !organizationResponse.IsError(nameof(DeleteOrganizationAsync));
        }
    }
}
