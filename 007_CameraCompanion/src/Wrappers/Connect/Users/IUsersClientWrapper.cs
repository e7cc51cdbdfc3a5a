/*
 * Wraps user calls: inviting a user by email at a given UserAccessLevel, listing collaborators and
 * contacts, getting the current user, and removing a user from an organization. Only the removal
 * returns a bool; the invite and current-user calls return a NorraRiaUser.
 */
namespace CameraCompanion.Wrappers.Connect.Users
{
    using CameraCompanion.NorraRia.Users;
    using CameraCompanion.Sites.Access.User;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IUsersClientWrapper
    {
        Task<NorraRiaUser> InviteUserAsync(string email, UserAccessLevel accessLevel, CancellationToken ct);
        Task<IImmutableList<Collaborator>> GetCollaboratorsWithAccessToFolderAsync(CancellationToken ct);
        Task<NorraRiaUser> GetCurrentUserAsync(CancellationToken ct);
        Task<IImmutableList<NorraRiaUser>> GetContactsAsync(CancellationToken ct);
        Task<bool> RemoveUserFromOrganizationAsync(string organizationId, string userId, CancellationToken ct);
    }
}
