/*
 * Publishes a change in event stream connection status.
 */
namespace NorraRia.Event
{
    public interface IEventStreamConnectionStatusPublisher
    {
        void Publish(EventStreamConnectionStatus connectionStatus);
    }
}
