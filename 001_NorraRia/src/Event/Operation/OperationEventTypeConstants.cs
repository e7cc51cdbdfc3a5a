/*
 * Event type strings for completed and failed operation events.
 */
namespace NorraRia.Event.Operation
{
    public static class OperationEventTypeConstants
    {
        public const string Completed = "completed";
        public const string Failed = "failed";
    }
}
