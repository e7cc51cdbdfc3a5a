/*
 * Immutable carrier of whether the event stream connection is up or down.
 */
namespace CameraCompanion.NorraRia.Events.Notifications
{
    public class EventStreamConnectionNotification
    {
        public EventStreamConnectionNotification(bool connected)
        {
            Connected = connected;
        }

        public bool Connected { get; }
    }
}
