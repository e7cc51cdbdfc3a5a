/*
 * Event stream connection state, with Unknown as the default value.
 */
namespace NorraRia.Event
{
    public enum EventStreamConnectionStatus
    {
        Unknown,
        Connected,
        Disconnected
    }
}
