/*
 * Event type string used for agent update events.
 */
namespace NorraRia.Event.Agent
{
    public static class AgentEventTypeConstants
    {
        public const string Updated = "updated";
    }
}
