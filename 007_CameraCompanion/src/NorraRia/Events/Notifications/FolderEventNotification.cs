/*
 * Describes a folder event by folder ID and event type. When built from a Folder object it also
 * keeps that folder, which TryGet hands back.
 */
#pragma warning disable CS1591

using Telvonex.Core.Contracts;
using CameraCompanion.NorraRia.Folders;

namespace CameraCompanion.NorraRia.Events.Notifications
{
    public class FolderEventNotification
    {
        private readonly Folder changedFolder;
        
        public FolderEventNotification(Folder folder, EventType eventType)
        {
            Parameter.RequiresNotNull(folder);

            changedFolder = folder;
            FolderId = folder.Id;
            EventType = eventType;
        }

        public FolderEventNotification(string folderId, EventType eventType)
        {
            FolderId = folderId;
            EventType = eventType;
        }

        public string FolderId { get; }
        public EventType EventType { get; }

        /// <summary>
        /// Returns false with a null folder when the notification was built from an ID alone.
        /// </summary>
        public bool TryGet(out Folder? folder)
        {
            folder = changedFolder;
            return folder != null;
        }
    }
}
