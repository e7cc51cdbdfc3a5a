/*
 * Translates role events for the current site into per-user role notifications on
 * UserRoleUpdatedEvent. Process keeps only RoleEventDto values whose site id matches the current
 * site and that carry both current and previous role data. It then diffs the two role lists.
 * roleCreated emits an added notification for every new role, and roleDeleted a deleted
 * notification for every removed role. This is repeated for every user in PermissionUsers.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Role;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal sealed class UserRoleUpdatedEventNotifier : IConnectEventProcessor, IUserRoleUpdatedEventNotifier, IDisposable
    {
        private readonly ISiteService siteService;
        private readonly Subject<UserRoleUpdatedNotification> subject;

        public UserRoleUpdatedEventNotifier(ISiteService siteService)
        {
            this.siteService = siteService;
            subject = new Subject<UserRoleUpdatedNotification>();
        }

        public IObservable<UserRoleUpdatedNotification> UserRoleUpdatedEvent => subject;

        public void Dispose()
        {
            subject?.Dispose();
        }

        public void Process(EventDto eventDto)
        {
            // Site ids are compared ordinally, so a difference in case counts as a mismatch; with
            // no current site every role event is dropped.
            if (eventDto is RoleEventDto roleEvent && siteService.TryGetCurrentSite(out Site site) &&
                site.Id.Equals(roleEvent.SiteId, StringComparison.Ordinal))
            {
                // Both snapshots are needed for the diff, so an event missing either one is
                // dropped without logging.
                if (!roleEvent.Data.TryGetCurrent(out RoleDataDto current) ||
                    !roleEvent.Data.TryGetPrevious(out RoleDataDto previous))
                {
                    return;
                }

                switch (roleEvent.EventType)
                {
                    case "roleCreated":
                        NotifyRolesAdded(roleEvent.PermissionUsers.ToImmutableArray(), current, previous);
                        break;
                    case "roleDeleted":
                        NotifyRolesDeleted(roleEvent.PermissionUsers.ToImmutableArray(), current, previous);
                        break;
                    // Any other event type is logged as a warning and emits nothing.
                    default:
                        Log.Warn($"Unhandled event type or missing data in event {roleEvent}");
                        break;
                }
            }
        }

        private void NotifyRolesAdded(IImmutableList<string> userIds, RoleDataDto current,
            RoleDataDto previous)
        {
            // Except yields the distinct roles of current that are absent from previous. For
            // example, previous {a} and current {a, b} give {b}, and with two permission users
            // that produces two notifications.
            var rolesAdded = current.Roles.Except(previous.Roles).ToImmutableArray();
            foreach (string userId in userIds)
            {
                foreach (string role in rolesAdded)
                {
                    subject.OnNext(new UserRoleAddedNotification(userId,
                        RoleIdConverter.ToUserAccessLevel(role)));
                }
            }
        }

        private void NotifyRolesDeleted(IImmutableList<string> userIds, RoleDataDto current,
            RoleDataDto previous)
        {
            // The reverse difference: roles present before but not now. For example, previous {a,
            // b} and current {b} give {a}. Each role is mapped through
            // RoleIdConverter.ToUserAccessLevel before it is emitted.
            var rolesDeleted = previous.Roles.Except(current.Roles).ToImmutableArray();
            foreach (string userId in userIds)
            {
                foreach (string role in rolesDeleted)
                {
                    subject.OnNext(new UserRoleDeletedNotification(userId,
                        RoleIdConverter.ToUserAccessLevel(role)));
                }
            }
        }
    }
}
