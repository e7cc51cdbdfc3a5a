/*
 * Fetches contacts, folder collaborators and the current user, invites a user to a folder, and
 * removes a user from an organization. Each method validates its identifiers, asks the users
 * request builder for a Request, and passes it to the authorized HTTP client. The status code sent
 * with it is tied to the call: OK for reads, Created for the invite and NoContent for the removal.
 * The methods return the client's task directly without awaiting it.
 */
using NorraRia.Common;
using NorraRia.Common.Net;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace NorraRia.Users.Private
{
    internal class UsersClient : IUsersClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IUsersRequestBuilder requestBuilder;

        public UsersClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IUsersRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

        public Task<Response<IReadOnlyList<UserResponseDto>>> GetContactsAsync(CancellationToken ct)
        {
            // There are no arguments, so nothing is validated before the request is built.
            var request = requestBuilder.ContactsRequest();

            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<UserResponseDto>>(request, HttpStatusCode.OK, ct);
        }

        public Task<Response<IReadOnlyList<CollaboratorResponseDto>>> GetUsersWithAccessToFolderAsync(string folderId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);

            var request = requestBuilder.UsersWithAccessToFolderRequest(folderId);

            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<CollaboratorResponseDto>>(request, HttpStatusCode.OK, ct);
        }

        public Task<Response<UserResponseDto>> InviteUserAsync(string folderId, string email, IReadOnlyList<string> roleIds, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);
            Parameter.RequiresNotNullOrWhiteSpace(email);
            // roleIds is only checked for null; an empty list is allowed and yields an invite with
            // no roles, and the individual ids pass through unchecked.
            Parameter.RequiresNotNull(roleIds);

            var emailToInviteDto = new EmailToInviteDto(email, roleIds);
            var request = requestBuilder.InviteUserRequest(folderId, emailToInviteDto);

            return connectAuthorizedHttpClient.SendAsync<UserResponseDto>(request, HttpStatusCode.Created, ct);
        }

        public Task<Response<UserResponseDto>> GetCurrentUserAsync(CancellationToken ct)
        {
            // This is the only call in this class that logs, at trace level, before it builds its
            // request.
            Log.Trace("Getting the current user");

            var request = requestBuilder.CurrentUsersRequest();

            return connectAuthorizedHttpClient.SendAsync<UserResponseDto>(request, HttpStatusCode.OK, ct);
        }

        /// <summary>
        /// Both ids are required, and the response carries no body, so the plain Response overload
        /// of SendAsync is used.
        /// </summary>
        public Task<Response> RemoveUserFromOrganizationAsync(string organizationId, string userId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);
            Parameter.RequiresNotNullOrWhiteSpace(userId);

            var request = requestBuilder.RemoveUserFromOrganizationRequest(organizationId, userId);

            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }
    }
}
