/*
 * Merges connection state, membership removals, role deletions, refresh-token state and remote
 * site removals into one stream of EventStreamErrorNotification values exposed by StatusChanged.
 * Subscriptions to every source are made only in Start, so nothing is emitted before it runs. Each
 * handler checks its event against the current user and current site, read at the moment the event
 * arrives. It then pushes a notification holding an error kind and a flag that is true when the
 * condition is active and false when it has cleared. An invalid refresh token also starts
 * sign-out, and Dispose releases the shared subject.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Common.Constants;
using CameraCompanion.SignOut;
using CameraCompanion.Sites;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private
{
    [SingleInstance]
    internal class EventStreamErrorReporter : IAutoStartedPlugin, IDisposable, IEventStreamErrorReporter
    {
        private readonly IEventStreamConnectionNotifier eventStreamConnectionNotifier;
        private readonly IEventPollerConnectionNotifier eventPollerConnectionNotifier;
        private readonly ICollaboratorEventNotifier collaboratorEventNotifier;
        private readonly IOrganizationEventNotifier organizationEventNotifier;
        private readonly IUserRoleUpdatedEventNotifier userRoleUpdatedEventNotifier;
        private readonly IRefreshTokenChangedObserver refreshTokenChangedObserver;
        private readonly ICurrentUserService currentUserService;
        private readonly ISiteService siteService;
        private readonly ISignOutHelper signOutHelper;
        /// <summary>
        /// Single outlet shared by every handler; because a plain Subject keeps no history,
        /// subscribers to StatusChanged see only notifications pushed after they subscribe.
        /// </summary>
        private readonly Subject<EventStreamErrorNotification> subject;

        public EventStreamErrorReporter(
            IEventStreamConnectionNotifier eventStreamConnectionNotifier,
            IEventPollerConnectionNotifier eventPollerConnectionNotifier,
            ICollaboratorEventNotifier collaboratorEventNotifier,
            IOrganizationEventNotifier organizationEventNotifier,
            IUserRoleUpdatedEventNotifier userRoleUpdatedEventNotifier,
            IRefreshTokenChangedObserver refreshTokenChangedObserver,
            ICurrentUserService currentUserService,
            ISiteService siteService,
            ISignOutHelper signOutHelper)
        {
            this.eventStreamConnectionNotifier = eventStreamConnectionNotifier;
            this.eventPollerConnectionNotifier = eventPollerConnectionNotifier;
            this.collaboratorEventNotifier = collaboratorEventNotifier;
            this.organizationEventNotifier = organizationEventNotifier;
            this.userRoleUpdatedEventNotifier = userRoleUpdatedEventNotifier;
            this.refreshTokenChangedObserver = refreshTokenChangedObserver;
            this.currentUserService = currentUserService;
            this.siteService = siteService;
            this.signOutHelper = signOutHelper;
            subject = new Subject<EventStreamErrorNotification>();
        }

        public IObservable<EventStreamErrorNotification> StatusChanged => subject;

        public void Start()
        {
            // Only major and minor are kept, so build and revision numbers cannot affect the
            // comparison below.
            Version osVersion = Environment.OSVersion.Version;

            // Systems at or below the Windows7 constant take connection state from the event
            // poller, newer ones from the event stream. Both feed the same handler, so exactly one
            // connection source is subscribed.
            if (new Version(osVersion.Major, osVersion.Minor).CompareTo(WindowsVersionConstants.Windows7) <= 0)
            {
                eventPollerConnectionNotifier.ConnectionChanged.Subscribe(HandleConnectConnectionChanged);
            }
            else
            {
                eventStreamConnectionNotifier.ConnectionChanged.Subscribe(HandleConnectConnectionChanged);
            }

            // Only deleted collaborator and organization-user events and role-deleted
            // notifications reach the handlers; additions and updates are filtered out here.
            collaboratorEventNotifier.CollaboratorEvent.Where(n => n.EventType.Equals(EventType.Deleted))
                .Subscribe(HandleCollaboratorRemoved);
            organizationEventNotifier.OrganizationUserEvent.Where(n => n.EventType.Equals(EventType.Deleted))
                .Subscribe(HandleOrganizationUserDeleted);
            userRoleUpdatedEventNotifier.UserRoleUpdatedEvent.Where(n => n is UserRoleDeletedNotification)
                .Subscribe(HandleUserRoleDeletedNotification);
            // Every refresh-token state is forwarded, including Valid, which is what lets a raised
            // refresh-token error be cleared again.
            refreshTokenChangedObserver.RefreshTokenChangedObservable.Subscribe(n => HandleRefreshTokenStateChanged(n.State));
            // Only site updates marked RemotelyRemoved are passed on.
            siteService.SiteUpdated.Where(s => s.EventType == SiteUpdatedAction.RemotelyRemoved)
                .Subscribe(n => HandleSiteRemotelyRemoved(n.Site));
        }

        public void Dispose()
        {
            subject.Dispose();
        }

        private void HandleConnectConnectionChanged(EventStreamConnectionNotification notification)
        {
            // The flag is the inverse of the connection state: Connected true yields an inactive
            // Connection error, false an active one.
            subject.OnNext(new EventStreamErrorNotification(EventStreamError.Connection, !notification.Connected));
        }

        private void HandleCollaboratorRemoved(CollaboratorEventNotification notification)
        {
            // RemovedFromSite is raised only when the deleted collaborator is the current user and
            // the event's folder id equals the current site's id; with no current site nothing is
            // emitted.
            NorraRiaUser currentUser = currentUserService.CurrentUser;

            if (currentUser == null)
            {
                // Without a signed-in user the match cannot be decided, so the event is logged and
                // dropped.
                Log.Warn("Got collaborator changed event but current user info missing. Ignoring event.");
                return;
            }

            if (notification.UserId == currentUser.Id &&
                siteService.TryGetCurrentSite(out Site currentSite) &&
                notification.FolderId == currentSite.Id)
            {
                subject.OnNext(new EventStreamErrorNotification(EventStreamError.RemovedFromSite, true));
            }
        }

        private void HandleOrganizationUserDeleted(OrganizationUserEventNotification notification)
        {
            // Same check as for collaborators, except that the event's organization id is compared
            // with the current site's organization id.
            NorraRiaUser currentUser = currentUserService.CurrentUser;

            if (currentUser == null)
            {
                Log.Warn("Got user removed from organization event but current user info missing. Ignoring event.");
                return;
            }

            if (notification.UserId == currentUser.Id &&
                siteService.TryGetCurrentSite(out Site currentSite) &&
                notification.OrganizationId == currentSite.OrganizationId)
            {
                subject.OnNext(new EventStreamErrorNotification(EventStreamError.RemovedFromSite, true));
            }
        }

        private void HandleUserRoleDeletedNotification(UserRoleUpdatedNotification notification)
        {
            // A deleted role for the current user raises UserRoleUpdated; no site comparison is
            // made in this handler.
            NorraRiaUser currentUser = currentUserService.CurrentUser;

            if (currentUser == null)
            {
                Log.Warn("Got user role updated event but current user info missing. Ignoring event.");
                return;
            }

            if (notification.UserId == currentUser.Id)
            {
                subject.OnNext(new EventStreamErrorNotification(EventStreamError.UserRoleUpdated, true));
            }
        }

        private void HandleRefreshTokenStateChanged(RefreshTokenChangedState state)
        {
            Log.Debug($"Handling refresh token state: {state}");
            // Valid clears RefreshTokenError (flag false) and Error raises it; Invalid raises the
            // separate InvalidRefreshToken kind, which Valid does not clear. Unknown states are
            // only logged.
            switch (state)
            {
                case RefreshTokenChangedState.Valid:
                    subject.OnNext(new EventStreamErrorNotification(EventStreamError.RefreshTokenError, false));
                    break;
                case RefreshTokenChangedState.Invalid:
                    subject.OnNext(new EventStreamErrorNotification(EventStreamError.InvalidRefreshToken, true));
                    // The sign-out task is started without awaiting, so this handler returns
                    // before sign-out finishes.
                    signOutHelper.LeaveSessionAndShowSignInPageAsync();
                    break;
                case RefreshTokenChangedState.Error:
                    subject.OnNext(new EventStreamErrorNotification(EventStreamError.RefreshTokenError, true));
                    break;
                default:
                    Log.Error("Invalid refresh token state.");
                    break;
            }
        }

        private void HandleSiteRemotelyRemoved(Site site)
        {
            // Site.Equals decides whether the removed site is the current one; when no site is
            // current nothing is emitted.
            if (siteService.TryGetCurrentSite(out Site currentSite) && currentSite.Equals(site))
            {
                subject.OnNext(new EventStreamErrorNotification(EventStreamError.SiteRemovedFromDifferentClient,
                    true));
            }
        }
    }
}
