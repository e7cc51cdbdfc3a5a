/*
 * Immutable wrapper carrying one event stream connection status value so that it can be passed
 * around as a notification object.
 */
namespace NorraRia.Event
{
    /// <summary>
    /// Event stream status notification,
    /// </summary>
    public class EventStreamConnectionStatusNotification
    {
        public EventStreamConnectionStatusNotification(EventStreamConnectionStatus connectionStatus)
        {
            ConnectionStatus = connectionStatus;
        }

        public EventStreamConnectionStatus ConnectionStatus { get; }
    }
}
