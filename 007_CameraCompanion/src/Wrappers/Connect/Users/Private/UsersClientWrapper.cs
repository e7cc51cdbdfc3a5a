/*
 * Adapts the users client to the app's own user types: it fetches contacts, the current user and
 * the collaborators of the current site, invites users and removes them from an organization.
 * Site-scoped calls take the current site from the site service and use its id as the folder or
 * organization id. Each call checks the response with IsError and returns null or false on error.
 * Otherwise it maps the DTOs into immutable NorraRiaUser or Collaborator values, translating role
 * ids to access levels through RoleIdConverter.
 */
namespace CameraCompanion.Wrappers.Connect.Users.Private
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using NorraRia.Folders;
    using global::NorraRia.Users;

    using CameraCompanion.NorraRia.Users;
    using CameraCompanion.Wrappers.Connect.Private;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.Access.User;
    using static Telvonex.Core.Contracts.Parameter;

    internal class UsersClientWrapper : IUsersClientWrapper
    {
        private readonly IUsersClient usersClient;
        private readonly ISiteService siteService;

        public UsersClientWrapper(
            IUsersClient usersClient,
            ISiteService siteService)
        {
            this.usersClient = usersClient;
            this.siteService = siteService;
        }

        public async Task<IImmutableList<NorraRiaUser>?> GetContactsAsync(CancellationToken ct)
        {
            var url = await this.usersClient.GetContactsAsync(ct);
            if (url.IsError(nameof(this.GetContactsAsync)))
            {
                return null;
            }

            // Null entries in the returned list are dropped before conversion, because the
            // converter dereferences every element.
            var users = url.Data.Where(d => d != null);
            return ConvertUserDtosToUsers(users);
        }

        public async Task<IImmutableList<Collaborator>?> GetCollaboratorsWithAccessToFolderAsync(CancellationToken ct)
        {
            // With no current site there is nothing to query, so an empty list is returned, while
            // null is kept for a failed request; callers can tell the two apart.
            if (!this.siteService.TryGetCurrentSite(out Site? site))
            {
                return ImmutableArray<Collaborator>.Empty;
            }

            // The current site's id serves as the folder id on the service.
            string folderId = site.Id;
            var response = await this.usersClient.GetUsersWithAccessToFolderAsync(folderId, ct);
            if (response.IsError(nameof(GetCollaboratorsWithAccessToFolderAsync)))
            {
                return null;
            }

            return ConvertCollaboratorDtosToCollaborators(response.Data);
        }

        public async Task<NorraRiaUser?> GetCurrentUserAsync(CancellationToken ct)
        {
            var response = await this.usersClient.GetCurrentUserAsync(ct);
            return response.IsError(nameof(this.GetCurrentUserAsync))
                ? null
                : ConvertUserDtoToUser(response.Data);
        }

        public async Task<NorraRiaUser?> InviteUserAsync(
            string email,
            UserAccessLevel accessLevel,
            CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(email);

            // An Unknown access level is rejected before any request and yields null, as does
            // having no current site.
            if (accessLevel == UserAccessLevel.Unknown)
            {
                return null;
            }

            if (!this.siteService.TryGetCurrentSite(out Site? site))
            {
                return null;
            }

            // The site id is also used as the organization id for the invite.
            string organizationId = site.Id;
            // Exactly one role is sent: the one matching the requested access level.
            var roleIds = new List<string> { RoleIdConverter.ToRoleId(accessLevel) };
            var response = await this.usersClient.InviteUserAsync(organizationId, email, roleIds, ct);
            return response.IsError(nameof(InviteUserAsync)) ? null : ConvertUserDtoToUser(response.Data);
        }

        public async Task<bool> RemoveUserFromOrganizationAsync(
            string organizationId,
            string userId,
            CancellationToken ct)
        {
            RequiresNotNullOrWhiteSpace(organizationId);
            RequiresNotNullOrWhiteSpace(userId);

            var response = await this.usersClient.RemoveUserFromOrganizationAsync(organizationId, userId, ct);
            return !response.IsError(nameof(RemoveUserFromOrganizationAsync));
        }

        /// <summary>
        /// Materialises the result into an immutable array, so it does not depend on re-enumerating
        /// the source.
        /// </summary>
        private static IImmutableList<NorraRiaUser> ConvertUserDtosToUsers(IEnumerable<UserResponseDto> users) =>
            users.Select(ConvertUserDtoToUser).ToImmutableArray();

        private static NorraRiaUser ConvertUserDtoToUser(UserResponseDto user) =>
            new NorraRiaUser(
                user.Hid,
                user.FirstName,
                user.LastName,
                user.Email,
                user.IsPending);

        private static IImmutableList<Collaborator> ConvertCollaboratorDtosToCollaborators(
            IEnumerable<CollaboratorResponseDto> collaborators) =>
                collaborators.Select(ConvertCollaboratorDtoToCollaborator).ToImmutableArray();

        private static Collaborator ConvertCollaboratorDtoToCollaborator(CollaboratorResponseDto collaborator)
        {
            // Role ids that map to Unknown are filtered out of the result, so a collaborator whose
            // roles are all unrecognised gets an empty role list. For example, two roles with one
            // unrecognised leave a single access level.
            var roles = collaborator.Roles.Select(r => RoleIdConverter.ToUserAccessLevel(r.Id)).ToImmutableArray();
            return new(
                collaborator.Hid,
                collaborator.FirstName,
                collaborator.LastName,
                collaborator.Email,
                collaborator.IsPending,
                roles.Where(a => a != UserAccessLevel.Unknown).ToImmutableArray());
        }
    }
}
