/*
 * Request shapes behind the folder client, one Request per client call. The create, update,
 * role-adding and organization-creating requests take a DTO for their body. Reads and deletions
 * take only ids, and role deletion names the role among its arguments.
 */
using NorraRia.Common;

namespace NorraRia.Folders.Private
{
    internal interface IFoldersRequestBuilder
    {
        Request BuildGetFolderRequest(string id);

        Request BuildGetFoldersRequest();

        Request BuildCreateFolderRequest(FolderToCreateDto folderDto);

        Request BuildUpdateFolderRequest(string id, FolderToUpdateDto folderDto);

        Request BuildDeleteFolderRequest(string folderId);

        Request BuildGetRolesRequest(string folderId);

        Request BuildGetPredefinedRolesRequest();

        Request BuildAddRoleRequest(string folderId, string userId, RoleToAddDto roleToAdd);

        Request BuildDeleteRoleRequest(string folderId, string userId, string roleId);

        Request BuildGetFoldersInOrganizationRequest(string organizationId);

        Request BuildCreateOrganizationRequest(OrganizationToCreateDto organizationDto);

        Request BuildDeleteOrganizationRequest(string organizationId);
    }
}
