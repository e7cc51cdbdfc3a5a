/*
 * Holds the event list's cap of 200 events.
 */
namespace CameraCompanion.EventList.Private
{
    static class EventListHelper
    {
        public const int MaxNumberOfEvents = 200;
    }
}
