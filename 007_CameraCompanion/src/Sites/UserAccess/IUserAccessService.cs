/*
 * Site collaborator management: an observable of changes, known contact addresses, fetching
 * collaborators, adding by email with an access level, removing or changing roles by user id, and
 * a forced refresh.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Immutable;
using CameraCompanion.NorraRia.Users;
using System.Threading;
using CameraCompanion.Sites.Access.User;

namespace CameraCompanion.Sites.UserAccess
{
    internal interface IUserAccessService
    {
        IObservable<CollaboratorChangedNotification> CollaboratorChanged { get; }
        IImmutableList<string> ContactAddresses { get; }
        Task<IImmutableList<Collaborator>> GetCollaboratorsAsync();
        Task<Collaborator> AddCollaboratorAsync(string email, UserAccessLevel accessLevel, CancellationToken ct);
        Task<bool> RemoveCollaboratorAsync(string userId, CancellationToken ct);
        /// <summary>
        /// Needs the collaborator's current roles as well as the new role.
        /// </summary>
        Task<bool> UpdateCollaboratorRoleAsync(string userId, UserAccessLevel newRole, IImmutableList<UserAccessLevel> currentRoles, CancellationToken ct);
        Task ForceRefreshAsync();
    }
}
