/*
 * Event type strings for folder creation, deletion and renaming events.
 */
namespace NorraRia.Event.Folder
{
    public static class FolderEventTypeConstants
    {
        public const string Created = "created";
        public const string Deleted = "deleted";
        public const string Renamed = "renamed";
    }
}
