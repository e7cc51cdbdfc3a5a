/*
 * Event type strings for collaborator creation and deletion events.
 */
namespace NorraRia.Event.Collaborator
{
    public static class CollaboratorEventTypeConstants
    {
        public const string Created = "created";
        public const string Deleted = "deleted";
    }
}
