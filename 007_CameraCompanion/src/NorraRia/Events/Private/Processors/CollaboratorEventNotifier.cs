/*
 * Turns collaborator events from the shared event stream into notifications on one observable.
 * Process ignores any event that is not a CollaboratorEventDto. A "deleted" event reads the user
 * id, folder id and pending flag from the previous snapshot, and a "created" event reads them from
 * the current snapshot; each publishes one notification. Any other event type, or a case whose
 * snapshot cannot be read, falls through to a warning.
 */
using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Collaborator;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class CollaboratorEventNotifier : ICollaboratorEventNotifier, IConnectEventProcessor
    {
        /// <summary>
        /// A plain Subject does not buffer, so subscribers only receive notifications raised after
        /// they subscribe.
        /// </summary>
        private readonly Subject<CollaboratorEventNotification> subject;

        public CollaboratorEventNotifier()
        {
            subject = new Subject<CollaboratorEventNotification>();
        }

        public IObservable<CollaboratorEventNotification> CollaboratorEvent => subject;

        public void Dispose()
        {
            subject.Dispose();
        }

        public void Process(EventDto eventDto)
        {
            if (eventDto is CollaboratorEventDto collaboratorEvent)
            {
                switch (collaboratorEvent.EventType)
                {
                    // A deleted collaborator only exists in the previous snapshot. If
                    // TryGetPrevious fails, the when guard stops the case from matching and
                    // execution reaches the warning below.
                    case "deleted" when collaboratorEvent.Data.TryGetPrevious(out var data):
                        {
                            var userId = data.Collaborator.To.User.Id;
                            var siteFolderId = data.Collaborator.Folder.Id;
                            var isPending = data.Collaborator.To.User.IsPending;
                            subject.OnNext(new CollaboratorEventNotification(userId, siteFolderId, isPending, EventType.Deleted));
                        }

                        // Returning here skips the warning, which only runs when no case matched.
                        return;

                    case "created" when collaboratorEvent.Data.TryGetCurrent(out var data):
                        {
                            var userId = data.Collaborator.To.User.Id;
                            var siteFolderId = data.Collaborator.Folder.Id;
                            var isPending = data.Collaborator.To.User.IsPending;
                            subject.OnNext(new CollaboratorEventNotification(userId, siteFolderId, isPending, EventType.Created));
                        }

                        return;
                }

                // We were unable to parse the event as any of our supported types
                Log.Warn($"Unhandled event type or missing data in event {collaboratorEvent}");
            }
        }
    }
}
