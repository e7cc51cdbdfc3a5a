/*
 * Turns organization events into two streams: one for organization creation and one for per-user
 * membership changes. For "created" it reads the current snapshot and publishes the organization
 * id. For "userAdded" and "userDeleted" it needs both the previous and current snapshots and diffs
 * their user id lists, publishing one user notification per id found in one list but not the
 * other. Events of other types are ignored without logging. Missing snapshots or an empty diff log
 * a warning and publish nothing.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Organization;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal sealed class OrganizationEventNotifier : IOrganizationEventNotifier, IConnectEventProcessor
    {
        private readonly Subject<OrganizationEventNotification> subject;
        /// <summary>
        /// User add and remove notifications go on their own subject, so subscribers to
        /// organization creation never see membership changes.
        /// </summary>
        private readonly Subject<OrganizationUserEventNotification> userSubject;

        public OrganizationEventNotifier()
        {
            subject = new Subject<OrganizationEventNotification>();
            userSubject = new Subject<OrganizationUserEventNotification>();
        }

        public IObservable<OrganizationEventNotification> OrganizationEvent => subject;
        public IObservable<OrganizationUserEventNotification> OrganizationUserEvent => userSubject;

        public void Dispose()
        {
            subject.Dispose();
            userSubject.Dispose();
        }

        public void Process(EventDto eventDto)
        {
            // Events of other kinds are skipped without a warning.
            if (eventDto is not OrganizationEventDto organizationEvent)
            {
                return;
            }

            switch (organizationEvent.EventType)
            {
                case "created":
                    {
                        // TryGetCurrentOrganization already logs a failure, so this case only
                        // breaks.
                        if (!TryGetCurrentOrganization(organizationEvent, out var current))
                        {
                            break;
                        }

                        subject.OnNext(new OrganizationEventNotification(current.Organization.Id, EventType.Created));
                    }

                    break;

                case "userDeleted":
                    {
                        if (!TryGetOrganizations(organizationEvent, out var previous, out var current))
                        {
                            break;
                        }

                        // Except yields the distinct ids present before and absent now, in the
                        // order they appear in the previous list. For example, previous [a, b, c]
                        // and current [a, c] gives [b], and a duplicated id is reported once. The
                        // null-forgiving operators rely on TryGetOrganizations returning true only
                        // when both snapshots were read.
                        var removedUserIds = previous!.Organization.UserIds
                                                      .Except(current!.Organization.UserIds)
                                                      .ToList();

                        // An empty diff means the snapshots do not show any removal, so no user
                        // notification is sent.
                        if (!removedUserIds.Any())
                        {
                            Log.Warn($"Could not find any removed ids in userDeleted event: {organizationEvent}");
                            break;
                        }

                        foreach (var removedUserId in removedUserIds)
                        {
                            // Every notification uses the organization id from the current
                            // snapshot.
                            userSubject.OnNext(new OrganizationUserEventNotification(current.Organization.Id, removedUserId, EventType.Deleted));
                        }
                    }

                    break;

                case "userAdded":
                    {
                        if (!TryGetOrganizations(organizationEvent, out var previous, out var current))
                        {
                            break;
                        }

                        // This is the reverse diff: ids in current but not previous. For example,
                        // previous [a] and current [a, d] gives [d].
                        var addedUserIds = current!.Organization.UserIds
                                                   .Except(previous!.Organization.UserIds)
                                                   .ToList();

                        if (!addedUserIds.Any())
                        {
                            Log.Warn($"Could not find any added ids in userAdded event: {organizationEvent}");
                            break;
                        }

                        foreach (var addedUserId in addedUserIds)
                        {
                            userSubject.OnNext(new OrganizationUserEventNotification(current.Organization.Id, addedUserId, EventType.Created));
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// The warning is logged here, so callers only need to break on false.
        /// </summary>
        private static bool TryGetCurrentOrganization(OrganizationEventDto organizationEvent, out OrganizationDataRootDto current)
        {
            if (organizationEvent.Data.TryGetCurrent(out current))
            {
                return true;
            }

            Log.Warn($"Failed to extract current organization from event: {organizationEvent}");
            return false;
        }

        /// <summary>
        /// Both snapshots must be readable. If TryGetPrevious fails, TryGetCurrent is
        /// short-circuited and never runs, so current is assigned null explicitly. If
        /// TryGetPrevious succeeds but TryGetCurrent fails, current is also overwritten with null
        /// before the warning.
        /// </summary>
        private static bool TryGetOrganizations(OrganizationEventDto organizationEvent, out OrganizationDataRootDto previous, out OrganizationDataRootDto current)
        {
            if (organizationEvent.Data.TryGetPrevious(out previous) && organizationEvent.Data.TryGetCurrent(out current))
            {
                return true;
            }

            current = null;
            Log.Warn($"Failed to extract previous or current organization from event: {organizationEvent}");
            return false;
        }
    }
}
