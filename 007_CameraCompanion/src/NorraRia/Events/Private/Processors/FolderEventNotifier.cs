/*
 * Turns folder events into folder notifications, but only for folders whose attributes include the
 * companion attribute exposed by the folders wrapper. Process takes the previous snapshot for
 * "deleted" and the current snapshot for "created" and "renamed", then starts SendEventAsync
 * without awaiting it. Deletions are published with the folder id alone. Creations and renames
 * fetch the folder through the wrapper and publish it only if the fetch returns an item. Unmatched
 * types or unreadable snapshots are logged as a warning.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NorraRia.Event;
using NorraRia.Event.Folder;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Wrappers.Connect.Folders;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal class FolderEventNotifier : IFolderEventNotifier, IConnectEventProcessor
    {
        private readonly IFoldersClientWrapper foldersClientWrapper;
        private readonly Subject<FolderEventNotification> subject;

        public FolderEventNotifier(IFoldersClientWrapper foldersClientWrapper)
        {
            this.foldersClientWrapper = foldersClientWrapper;
            subject = new Subject<FolderEventNotification>();
        }

        public IObservable<FolderEventNotification> FolderEvent => subject;

        public void Process(EventDto eventDto)
        {
            if (eventDto is FolderEventDto folderEvent)
            {
                switch (folderEvent.EventType)
                {
                    case "deleted" when folderEvent.Data.TryGetPrevious(out var data):
                        // The task is not awaited, so Process returns before the notification goes
                        // out, and a fault is handed to FailOnFaulted rather than thrown to the
                        // caller. Because created and renamed events each await their own fetch,
                        // notifications may be published in a different order than the events
                        // arrived.
                        SendEventAsync(data, EventType.Deleted).FailOnFaulted();
                        return;

                    case "created" when folderEvent.Data.TryGetCurrent(out var data):
                        SendEventAsync(data, EventType.Created).FailOnFaulted();
                        return;

                    case "renamed" when folderEvent.Data.TryGetCurrent(out var data):
                        SendEventAsync(data, EventType.Renamed).FailOnFaulted();
                        return;
                }

                // We were unable to parse the event as any of our supported types
                Log.Warn($"EventTrace - Unhandled event type or missing data in event {folderEvent}");
            }
        }

        public void Dispose()
        {
            subject.Dispose();
        }

        private async Task SendEventAsync(FolderDataRootDto data, EventType eventType)
        {
            // Events for folders without the companion attribute are dropped here, before any
            // fetch.
            if (!IsCompanionSite(data))
            {
                return;
            }

            // A deleted folder is published by id only and is not fetched.
            if (eventType == EventType.Deleted)
            {
                subject.OnNext(new FolderEventNotification(data.Folder.Id, EventType.Deleted));
                return;
            }

            // Created and renamed events re-read the folder so the notification carries the full
            // item. A null result drops the event without logging.
            var item = await foldersClientWrapper.GetFolderAsync(data.Folder.Id, default);
            if (item != null)
            {
                subject.OnNext(new FolderEventNotification(item, eventType));
            }
        }

        /// <summary>
        /// True only when the folder has attributes and one of them equals the companion attribute
        /// under an ordinal, case-insensitive comparison. A folder whose attributes cannot be read
        /// never counts.
        /// </summary>
        private bool IsCompanionSite(FolderDataRootDto data)
        {
            return
                data.Folder.TryGetAttributes(out var attributes) &&
                attributes.Contains(foldersClientWrapper.CompanionAttribute, StringComparer.OrdinalIgnoreCase);
        }
    }
}
