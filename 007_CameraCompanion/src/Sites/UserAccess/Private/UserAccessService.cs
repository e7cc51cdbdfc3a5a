/*
 * Keeps a per-session cache of the current site's collaborators, loaded from the cloud when a
 * session starts and discarded when it ends. Callers await a task completion source that resolves
 * to a concurrent dictionary keyed by user id, so reads made before the fetch finishes simply
 * wait. After a successful fetch, the service subscribes to collaborator-created,
 * organization-user-deleted and role-updated events; each event patches the dictionary and
 * publishes a change notification. Add, remove and role-change calls go to the users and folders
 * wrappers first and touch the cache only once the remote call succeeds.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Connect.Folders;
using CameraCompanion.Wrappers.Connect.Users;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable CognitiveComplexity

namespace CameraCompanion.Sites.UserAccess.Private
{
    [SingleInstance]
    internal sealed class UserAccessService : IUserAccessService, IAutoStartedPlugin
    {
        private readonly IUsersClientWrapper usersClientWrapper;
        private readonly IFoldersClientWrapper foldersClientWrapper;
        private readonly ISiteService siteService;
        private readonly ICollaboratorEventNotifier collaboratorEventNotifier;
        private readonly IUserRoleUpdatedEventNotifier userRoleUpdatedEventNotifier;
        private readonly IOrganizationEventNotifier organizationEventNotifier;
        private readonly ISessionNotifier sessionNotifier;
        /// <summary>
        /// Replaced with a fresh, uncompleted source at every session end. Awaiters on a replaced
        /// source that had not yet completed receive a cancellation, and later callers wait for the
        /// next session's fetch.
        /// </summary>
        private TaskCompletionSource<ConcurrentDictionary<String, Collaborator>> siteCollaboratorsSource;
        private Subject<CollaboratorChangedNotification> collaboratorChangedSubject;
        private IDisposable sessionSubscription;
        private IDisposable collaboratorSubscription;
        private IDisposable userRoleUpdatedSubscription;
        private IDisposable organizationUserSubscription;
        /// <summary>
        /// Its token only tags the cancellation of a replaced collaborators source; the code here
        /// never calls Cancel on it.
        /// </summary>
        private CancellationTokenSource cts;

        public UserAccessService(IUsersClientWrapper usersClientWrapper,
                                 IFoldersClientWrapper foldersClientWrapper,
                                 ISiteService siteService,
                                 ICollaboratorEventNotifier collaboratorEventNotifier,
                                 IUserRoleUpdatedEventNotifier userRoleUpdatedEventNotifier,
                                 IOrganizationEventNotifier organizationEventNotifier,
                                 ISessionNotifier sessionNotifier)
        {
            this.usersClientWrapper = usersClientWrapper;
            this.foldersClientWrapper = foldersClientWrapper;
            this.siteService = siteService;
            this.collaboratorEventNotifier = collaboratorEventNotifier;
            this.userRoleUpdatedEventNotifier = userRoleUpdatedEventNotifier;
            this.organizationEventNotifier = organizationEventNotifier;
            this.sessionNotifier = sessionNotifier;
            // Starts uncompleted, so collaborator reads made before the first session fetch wait
            // instead of seeing an empty list.
            siteCollaboratorsSource = new TaskCompletionSource<ConcurrentDictionary<String, Collaborator>>();
            collaboratorChangedSubject = new Subject<CollaboratorChangedNotification>();
            cts = new CancellationTokenSource();
        }

        /// <inheritdoc />
        public IObservable<CollaboratorChangedNotification> CollaboratorChanged => collaboratorChangedSubject;

        /// <inheritdoc />
        public IImmutableList<string> ContactAddresses { get; private set; }

        /// <inheritdoc />
        public async Task<IImmutableList<Collaborator>> GetCollaboratorsAsync()
        {
            // Returns a snapshot array, so cache changes made after this call do not alter the
            // list the caller holds.
            ConcurrentDictionary<String, Collaborator> collaborators = await siteCollaboratorsSource.Task;
            return collaborators.Values.ToImmutableArray();
        }

        /// <inheritdoc />
        public async Task<Collaborator> AddCollaboratorAsync(String email,
                                                             UserAccessLevel accessLevel,
                                                             CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(email);
            Parameter.Requires(accessLevel != UserAccessLevel.Unknown);

            // A null user means the invite failed and was already logged; nothing is cached in
            // that case.
            NorraRiaUser user = await TryAddCollaboratorToConnectAsync(email, accessLevel, ct);
            if (user == null) return null;
            
            // The cached entry carries only the requested access level, not any roles the server
            // may already hold for that user.
            var c = new Collaborator(user.Id,
                                     user.FirstName,
                                     user.LastName,
                                     user.Email,
                                     user.IsPending,
                                     ImmutableArray.Create(accessLevel));

            // Awaits the session cache, so if no fetch has completed yet the result waits for it.
            // This method publishes no change notification itself.
            ConcurrentDictionary<String, Collaborator> collaborators = await siteCollaboratorsSource.Task;
            collaborators.AddOrUpdate(c.Id, c);
            return c;
        }

        /// <inheritdoc />
        public async Task<Boolean> RemoveCollaboratorAsync(String userId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(userId);

            // The current site supplies the organization id that the removal is scoped to.
            if (!siteService.TryGetCurrentSite(out Site currentSite))
            {
                Log.Info($"Could not get current site to remove collaborator {userId}.");
                return false;
            }

            // The remote removal runs first, so a failed call leaves the cache unchanged and
            // returns false.
            if (!await usersClientWrapper.RemoveUserFromOrganizationAsync(currentSite.OrganizationId, userId, ct))
            {
                Log.Warn($"Could not remove collaborator {userId} in {currentSite.OrganizationId} from Connect.");
                return false;
            }

            ConcurrentDictionary<String, Collaborator> collaborators = await siteCollaboratorsSource.Task;
            collaborators.TryRemove(userId, out _);
            return true;
        }

        /// <inheritdoc />
        public async Task<Boolean> UpdateCollaboratorRoleAsync(String userId,
                                                               UserAccessLevel newRole,
                                                               IImmutableList<UserAccessLevel> currentRoles,
                                                               CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(userId);
            Parameter.RequiresNotNull(currentRoles);
            Parameter.Requires(newRole != UserAccessLevel.Unknown);

            if (!siteService.TryGetCurrentSite(out Site currentSite))
            {
                Log.Info($"Could not get current site to update role for {userId}.");
                return false;
            }

            // The new role is added only when absent; if that add fails, the method returns before
            // removing anything, so existing roles are kept.
            if (!currentRoles.Contains(newRole) && !await AddUserRoleAsync(userId, newRole, currentSite, ct))
                return false;

            // Example: with current roles [A, B, C] and new role C, only A and B are removed; if
            // removing A fails, the && short-circuits and B is never attempted, and the result is
            // false. With no current roles, the result is true once the add succeeds. The cache is
            // not touched here; role events update it.
            Boolean roleChanged = true;
            IEnumerable<UserAccessLevel> rolesToRemove = currentRoles.Where(a => a != newRole);
            foreach (UserAccessLevel roleToRemove in rolesToRemove)
            {
                roleChanged = roleChanged && await RemoveUserRoleAsync(userId, roleToRemove, currentSite, ct);
            }

            return roleChanged;
        }

        /// <inheritdoc />
        public async Task ForceRefreshAsync()
        {
            // Ending first drops subscriptions and swaps the source, so the refetch fills a new
            // source and then subscribes again. Unlike the session-event path, the restart is
            // awaited.
            HandleSessionEnding();
            await HandleSessionStartedAsync();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Each field is nulled after disposal, so a second Dispose call finds nothing left to
            // dispose.
            sessionSubscription?.Dispose();
            sessionSubscription = null;

            collaboratorSubscription?.Dispose();
            collaboratorSubscription = null;

            userRoleUpdatedSubscription?.Dispose();
            userRoleUpdatedSubscription = null;

            organizationUserSubscription?.Dispose();
            organizationUserSubscription = null;

            collaboratorChangedSubject?.Dispose();
            collaboratorChangedSubject = null;

            cts?.Dispose();
            cts = null;
        }

        /// <inheritdoc />
        public void Start()
        {
            // The collaborator, role and organization subscriptions follow each session's fetch.
            sessionSubscription = sessionNotifier.SessionChanged.Subscribe(HandleSessionEvent);
        }

        private async Task<NorraRiaUser> TryAddCollaboratorToConnectAsync(String email,
                                                                             UserAccessLevel accessLevel,
                                                                             CancellationToken ct)
        {
            // A null result from the invite is treated as failure, logged, and returned as null.
            NorraRiaUser user = await usersClientWrapper.InviteUserAsync(email, accessLevel, ct);
            if (user != null) return user;

            Log.Warn($"Could not add collaborator {email} to Connect.");
            return null;
        }

        private async Task<Boolean> AddUserRoleAsync(String userId, UserAccessLevel newRole, Site site, CancellationToken ct)
        {
            // The role is granted on the folder whose id is the site id; failure is logged and
            // reported as false.
            if (await foldersClientWrapper.AddRoleInFolderAsync(site.Id, userId, newRole, ct)) return true;
            
            Log.Warn($"Could not add role {newRole} to user id {userId} for site {site}.");
            return false;
        }

        private async Task<Boolean> RemoveUserRoleAsync(String userId,
                                                        UserAccessLevel roleToRemove,
                                                        Site site,
                                                        CancellationToken ct)
        {
            // Removes the role from the folder whose id is the site id; a false result is logged
            // and returned so the caller's loop can stop.
            if (await foldersClientWrapper.DeleteRoleInFolderAsync(site.Id, userId, roleToRemove, ct)) return true;
            
            Log.Warn($"Could not remove role {roleToRemove} from user id {userId} for site {site}.");
            return false;
        }
        
        private void HandleSessionEvent(SessionNotification notification)
        {
            // Only Started and Ending change state; any other notification type is ignored.
            switch (notification.SessionNotificationType)
            {
                case SessionNotificationType.Started:
                    // Not awaited, so the observer returns at once; faults from the task are
                    // handed to FailOnFaulted.
                    HandleSessionStartedAsync().FailOnFaulted();
                    break;
                case SessionNotificationType.Ending:
                    HandleSessionEnding();
                    break;
            }
        }
        
        private async Task HandleSessionStartedAsync()
        {
            await Log.Context(async () =>
            {
                // Collaborators are fetched before contacts, so callers waiting on the cache are
                // released before the contact lookup runs.
                await FetchSiteCollaboratorsAsync();
                IImmutableList<NorraRiaUser> users = await usersClientWrapper.GetContactsAsync(CancellationToken.None);
                // A null contact list becomes an empty one, so ContactAddresses is not left null
                // after a session start.
                ContactAddresses = users?.Select(c => c.Email).ToImmutableArray() ?? ImmutableArray<String>.Empty;
            });
        }

        private async Task FetchSiteCollaboratorsAsync()
        {
            Log.Info("Fetching site collaborators from cloud.");
            // The source is captured before the await. If the session ends during the fetch,
            // HandleSessionEnding has already canceled this source, so TrySetResult does nothing.
            // The check below then sees a different source and skips subscribing, which keeps an
            // old session's subscriptions out of the new one.
            TaskCompletionSource<ConcurrentDictionary<String, Collaborator>> source = siteCollaboratorsSource;
            IImmutableList<Collaborator> collaborators =
                await usersClientWrapper.GetCollaboratorsWithAccessToFolderAsync(CancellationToken.None);
            var concurrentCollaborators = new ConcurrentDictionary<String, Collaborator>();
            // A null result still completes the source with an empty dictionary, so waiting
            // callers are released.
            if (collaborators != null)
            {
                foreach (Collaborator collaborator in collaborators)
                {
                    concurrentCollaborators.AddOrUpdate(collaborator.Id, collaborator);
                }
            }

            Log.Info($"Retrieved {concurrentCollaborators.Count} collaborator(s) from cloud.");
            source.TrySetResult(concurrentCollaborators);
            if (source != siteCollaboratorsSource) return;
            SetupCollaboratorSubscriptions();
        }

        private void SetupCollaboratorSubscriptions()
        {
            // Without a current site the cache stays filled, but it gets no live updates for this
            // session.
            if (!siteService.TryGetCurrentSite(out Site currentSite))
            {
                Log.Warn("Could not get current site, cannot subscribe to events for collaborator changes.");
                return;
            }

            Log.Info($"Subscribing to events for collaborator changes for site: {currentSite.Name}");

            // currentSite is captured when the subscriptions are created, so the filters keep
            // matching this site's folder and organization until the next session replaces them.
            collaboratorSubscription =
                collaboratorEventNotifier
                   .CollaboratorEvent
                   .Where(e => e.EventType == EventType.Created && e.FolderId == currentSite.Id)
                   .Subscribe(n => HandleCollaboratorCreatedAsync(n).FailOnFaulted());
            // Deletions are matched by organization id, so removing a user from the site's
            // organization removes them from this cache.
            organizationUserSubscription =
                organizationEventNotifier
                   .OrganizationUserEvent
                   .Where(e => e.EventType == EventType.Deleted && e.OrganizationId == currentSite.OrganizationId)
                   .Subscribe(n => HandleCollaboratorDeletedAsync(n).FailOnFaulted());
            // Role events are not filtered by site; the handler ignores users that are not in the
            // cache.
            userRoleUpdatedSubscription =
                userRoleUpdatedEventNotifier
                   .UserRoleUpdatedEvent
                   .Subscribe(n => HandleRoleUpdatedAsync(n).FailOnFaulted());
        }

        private void HandleSessionEnding()
            => Log.Context(() =>
            {
                // Subscriptions are dropped before the source is swapped, so no event handler
                // patches the outgoing cache after this point.
                collaboratorSubscription?.Dispose();
                collaboratorSubscription = null;
                userRoleUpdatedSubscription?.Dispose();
                userRoleUpdatedSubscription = null;
                organizationUserSubscription?.Dispose();
                organizationUserSubscription = null;
                ContactAddresses = ImmutableArray<String>.Empty;
                // ReSharper disable once MethodSupportsCancellation
                siteCollaboratorsSource.TrySetCanceled(cts.Token);
                siteCollaboratorsSource = new TaskCompletionSource<ConcurrentDictionary<String, Collaborator>>();
            });

        /// <summary>
        /// The notification carries only the user id, so the whole collaborator list is fetched
        /// again to build the entry.
        /// </summary>
        private async Task HandleCollaboratorCreatedAsync(CollaboratorEventNotification notification)
        {
            IImmutableList<Collaborator> collaborators =
                await usersClientWrapper.GetCollaboratorsWithAccessToFolderAsync(CancellationToken.None);
            // Ids are matched ignoring case; if two entries matched, SingleOrDefault would throw
            // and the task would fault.
            var collaborator = collaborators?.SingleOrDefault(c => c.Id.Equals(notification.UserId, StringComparison.OrdinalIgnoreCase));
            if (collaborator == null) return;

            // Reads the source that is current when this line runs, which after a session change
            // may be the next session's source.
            ConcurrentDictionary<String, Collaborator> siteCollaborators = await siteCollaboratorsSource.Task;
            siteCollaborators.AddOrUpdate(collaborator.Id, collaborator);
            collaboratorChangedSubject.OnNext(new CollaboratorChangedNotification(collaborator,
                                                                                  CollaboratorChangeType.AddOrUpdate));
        }

        private async Task HandleCollaboratorDeletedAsync(OrganizationUserEventNotification notification)
        {
            ConcurrentDictionary<String, Collaborator> collaborators = await siteCollaboratorsSource.Task;
            // When the user is not cached, the out value is null and nothing is published. This
            // happens after RemoveCollaboratorAsync has already dropped the entry itself.
            collaborators.TryRemove(notification.UserId, out Collaborator collaborator);
            if (collaborator != null)
                collaboratorChangedSubject.OnNext(new CollaboratorChangedNotification(collaborator,
                                                                                      CollaboratorChangeType.Delete));
        }

        private async Task HandleRoleUpdatedAsync(UserRoleUpdatedNotification notification)
        {
            ConcurrentDictionary<String, Collaborator> collaborators = await siteCollaboratorsSource.Task;
            // Users not in the cache are ignored, which also filters out role events for other
            // sites' collaborators.
            if (!collaborators.TryGetValue(notification.UserId, out Collaborator collaborator)) return;

            // A change is built only when it alters the levels. Example: with levels [Viewer],
            // adding Editor gives [Viewer, Editor], and adding Viewer again gives null. Deleting a
            // level that is absent also gives null.
            Collaborator updatedCollaborator = notification switch
            {
                UserRoleAddedNotification added => !collaborator.AccessLevels.Contains(added.UserAccessLevel)
                    ? collaborator.With(accessLevels: collaborator.AccessLevels.Add(added.UserAccessLevel)
                                                                 .ToImmutableArray())
                    : null,
                UserRoleDeletedNotification deleted => !collaborator.AccessLevels.Contains(deleted.UserAccessLevel)
                    ? null
                    : collaborator.With(accessLevels: collaborator.AccessLevels.Remove(deleted.UserAccessLevel)
                                                                 .ToImmutableArray()),
                _ => null
            };

            // A null result means the event is redundant, so no cache write is made and no
            // notification is published.
            if (updatedCollaborator == null) return;
            collaborators.AddOrUpdate(collaborator.Id, updatedCollaborator);
            collaboratorChangedSubject.OnNext(new CollaboratorChangedNotification(updatedCollaborator,
                                                                                  CollaboratorChangeType.AddOrUpdate));
        }
    }
}
