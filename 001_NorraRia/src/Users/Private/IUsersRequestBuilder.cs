/*
 * Request shapes behind the user client; only the invitation carries a DTO, and the others take
 * ids or nothing.
 */
using NorraRia.Common;

namespace NorraRia.Users.Private
{
    internal interface IUsersRequestBuilder
    {
        Request UsersWithAccessToFolderRequest(string folderId);

        Request InviteUserRequest(string folderId, EmailToInviteDto inviteDto);

        Request CurrentUsersRequest();

        Request ContactsRequest();

        Request RemoveUserFromOrganizationRequest(string organizationId, string userId);
    }
}
